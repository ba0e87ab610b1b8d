using UnityEngine;

/// <summary>
/// Moves forward at 100 units per second and is never removed here.
/// </summary>
public class heliBullet : MonoBehaviour 
{
	void Start () {
	
	}
	
	void Update () {
        transform.position += transform.forward * Time.deltaTime * 100;
	}
}
