using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Vampire chick hatched from the player's egg: it follows the player and bites the attacker that
/// playerController gives it as a target.
/// </summary>
public class Chick : MonoBehaviour {
    public float damage = 10f;
    public float attackReload = 1f;
    public float attackDistance = 1.5f;

    float attackTimer;
    NavMeshAgent agent;

    public GameObject TargetAttack { get; set; }

    void Start() {
        agent = GetComponent<NavMeshAgent>();
        playerController.Instance.chicksin.Add(this);
    }

    void Update() {
        attackTimer -= Time.deltaTime;
        if (TargetAttack == null) {
            agent.SetDestination(playerController.Instance.transform.position);
            return;
        }
        agent.SetDestination(TargetAttack.transform.position);
        // One bite per reload once the target is within reach.
        if ((TargetAttack.transform.position - transform.position).sqrMagnitude <= attackDistance * attackDistance && attackTimer <= 0) {
            attackTimer = attackReload;
            TargetAttack.GetComponent<aiChaser>().Health -= damage;
        }
    }
}
