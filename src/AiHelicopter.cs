/*
 * Drives an enemy helicopter that flies relative to the player and fires rockets on a timer. Start
 * turns it level toward the player. Update counts attackTimer down and calls Shot when it runs
 * out, then moves by distance band: beyond 200 units it is destroyed, under 50 it turns toward the
 * player while moving at 65 units per second, and otherwise it flies straight at 70.
 */
using UnityEngine;

public class AiHelicopter : MonoBehaviour {

	private int speed;
	public float distance;
	public float attackReload;
	public float attackTimer;
	private Transform player;
	public GameObject rocket;
	private GameController gc;

	private void Start()
	{
		gc = GameController.Instance;
		attackTimer = attackReload;
		player = gc.pl.transform;
		Vector3 dir = player.position;
		// Setting the target to the helicopter's own height makes the rotation a pure yaw, so the
		// helicopter never tilts up or down.
		dir.y = transform.position.y;
		transform.rotation =Quaternion.LookRotation(dir - transform.position);
	}

	// Update is called once per frame
	void Update ()
	{
		attackTimer -= Time.deltaTime;
		if (attackTimer <= 0)
		{
			Shot();
		}
		// Вертолет далеко
		if (Vector3.Distance(transform.position, player.position) > 200)
		{
			Destroy(gameObject);
		}
		// Вертолет близко
		else if (Vector3.Distance(transform.position, player.position) < 50)
		{
			Vector3 dir = player.position;
			dir.y = transform.position.y;
			Quaternion rot = Quaternion.LookRotation(dir - transform.position);
			// A factor of 0.5*deltaTime turns only a small share of the remaining angle each
			// frame, about 0.8% at 60 fps, so the turn is gradual.
			transform.rotation = Quaternion.Slerp(transform.rotation, rot, 0.5f*Time.deltaTime);
			transform.position += transform.forward * Time.deltaTime * 65;
		}
		else
		{
			transform.position += transform.forward*Time.deltaTime*70;
		}
	}

	public void Shot()
	{
		gc.soundSouce.PlayOneShot(gc.soundClip[2], 0.5f);
		// Shot restarts the countdown itself, so calls from elsewhere also reset the reload.
		attackTimer = attackReload;
		GameObject r = Instantiate(rocket,transform.position,transform.rotation);
		r.transform.LookAt(player.position);
		// The rocket is aimed at the player's position at firing time and is removed after 2
		// seconds.
		Destroy(r, 2);
	}

	// При исчезновении с экрана
	void OnBecameInvisible()
	{
		Destroy(gameObject,1.5f);
	}
}
