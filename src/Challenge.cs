using System;
using UnityEngine;

[Serializable]
public class Challenge {
    public string name;
    public int index;
    public int difficulty;
    public int skipPrice;
    public int completeReward;

    public bool noDamage;
    public float neededTime;
    public float neededDistance;

    public bool isCompleted;
    public bool isAlreadyCompleted;
    public bool isAlreadyChecked;

    public bool IsCompleted(LevelStats stats) {
        // The challenge skipped for this run counts as done.
        if (index == stats.boughtChallenge) {
            return true;
        }
        // playerController's Health marks a no-damage challenge.
        if (noDamage) {
            return isCompleted;
        }
        return stats.distance >= neededDistance && Time.time - stats.time >= neededTime;
    }
}
