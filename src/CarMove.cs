/*
 * Spawns a random car model under a NavMeshAgent and drives it between random objects tagged WP.
 * Start picks a first waypoint between 1 and 10 units away and gives up after about 100 retries.
 * On every 50th rendered frame, Update despawns the car when it is far from the player or when its
 * agent is inactive. It also picks a new waypoint, different from the last one, when the car nears
 * its target. Touching the player removes 20 health.
 */
using UnityEngine;
using UnityEngine.AI;

public class CarMove : MonoBehaviour
{
	public NavMeshAgent agent;
	public GameObject[] models;

	public GameObject[] Wp;
	public GameObject WpCur;
	public GameObject PrevWp;

	public GameObject player;

	void Start ()
	{
		agent = GetComponent<NavMeshAgent>();
		if (agent == null)
		{
			Destroy(gameObject);
			return;
		}
		player = GameObject.FindGameObjectWithTag("Player");
		GameObject model = Instantiate(models.RandomItem());
		model.transform.parent = transform;
		model.transform.localPosition = Vector3.down;

		Wp = GameObject.FindGameObjectsWithTag("WP");
		WpCur = Wp[Random.Range(0,Wp.Length)];
		var tries = 0;
		// A sqrMagnitude range of 1 to 100 means 1 to 10 units. If no pick lands in that range
		// within the retries, the last pick is kept.
		while (((WpCur.transform.position - transform.position).sqrMagnitude < 1 ||
				(WpCur.transform.position - transform.position).sqrMagnitude >
				100) && tries++ < 100)
		{
			WpCur = Wp[Random.Range(0, Wp.Length)];
		}
		agent.SetDestination(WpCur.transform.position);
		if (tries > 80)
		{
			Debug.Log("ATATA!");
		}
	}

	void Update ()
	{
		if (Time.renderedFrameCount % 50 == 0)
		{
			// A squared distance of 5000 is about 70.7 units.
			if ((player.transform.position - transform.position).sqrMagnitude > 5000)
			{
				Destroy(gameObject);
			}
			if (agent.isActiveAndEnabled)
			{
				if(agent.remainingDistance < 5)
				{
					PrevWp = WpCur;
					WpCur = Wp[Random.Range(0,Wp.Length)];
					// The pick is rerolled until it differs from the previous waypoint, so at
					// least two WP objects must exist.
					while(PrevWp == WpCur)
					{
						WpCur = Wp[Random.Range(0,Wp.Length)];
					}
					agent.SetDestination(WpCur.transform.position);
				}
			}
			else
			{
				Destroy(gameObject);
			}
		}

	}

	private void OnTriggerEnter(Collider coll)
	{
		if (coll.gameObject.CompareTag("Player"))
		{
			playerController.Instance.Health -= 20;
		}
	}
}
