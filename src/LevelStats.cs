using System;

/// <summary>
/// What one run has done so far, for the challenges and the lose screen.
/// </summary>
[Serializable]
public class LevelStats {
    public float distance;
    public float time;
    public float policeChaseDistance;

    public bool noDamage;
    public bool noKills;
    public bool noDestroy;

    public int boughtChallenge;
    public int buildings;
    public int cars;
    public int damageWithoutDying;
}
