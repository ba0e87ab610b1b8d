/*
 * Turns a prop into flying debris: it stops colliding, is counted as destroyed, and is launched
 * with a random spin under its own gravity until it is removed after ten seconds.
 */
using UnityEngine;

public class DestroyableProps : MonoBehaviour {
    Vector3 randomRotation;
    Vector3 speed;
    Transform tr;
    static float g = -8;

    // Use this for initialization
    void Start () {
        randomRotation = Random.insideUnitSphere*60;

        speed = (Vector3.up*2+Random.insideUnitSphere)*4;

        Destroy(gameObject, 10);
        foreach(Collider c in GetComponents<Collider>()) {
          c.enabled = false;
        }
        tr = transform;

        GameController.Instance.DestroyCityObject();
	}
	
    // Update is called once per frame
    void Update () {
        tr.Rotate(randomRotation*Time.deltaTime);
        tr.position+= speed*Time.deltaTime;
        // Simple per-frame integration; g is negative, so upward speed drops by 8 each second.
        speed += Vector3.up * g * Time.deltaTime;
    }
}
