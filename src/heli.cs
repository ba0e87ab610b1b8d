using UnityEngine;

/// <summary>
/// Spins at 2000 times rotTo degrees per second, for rotors.
/// </summary>
public class heli : MonoBehaviour
{
    public Vector3 rotTo;

	void Start () 
    {
        
	}
	
	void Update () 
    {
        transform.Rotate(rotTo * Time.deltaTime * 2000);
	}
}
