using UnityEngine;

/// <summary>
/// The screams of a chaser's model, one of which plays when it dies.
/// </summary>
public class MyScream : MonoBehaviour {
    public AudioClip[] screams;
}
