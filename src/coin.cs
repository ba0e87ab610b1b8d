using UnityEngine;

/// <summary>
/// Spins the coin about the up axis at 80 degrees per second.
/// </summary>
public class coin : MonoBehaviour
{
	void Start () 
    {
	}
	
	void Update () 
    {
        transform.Rotate(Vector3.up, 80 * Time.deltaTime);
	}
}
