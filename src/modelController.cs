using UnityEngine;

/// <summary>
/// Plays the idle animation on a menu model and finds its attack box.
/// </summary>
public class modelController : MonoBehaviour
{
    public Animator anim;
    private float attackTimer;

    public BoxCollider AttackCollider;

	void Start () 
    {
        anim = GetComponent<Animator>();
        anim.Play("Idle");
        AttackCollider = GetComponent<BoxCollider>();
	}
}
