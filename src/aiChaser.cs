using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Crowd member that either hunts the player (wantFight) or wanders between spawn points, and dies
/// on contact with cars or water.
/// </summary>
public class aiChaser : MonoBehaviour {
    public string nameBot;
    public bool isMale;

    public float speed = 15f;
    public float speedRandom = 3f;

    public float ping = 0.3f;
    public float pingRandom = 0.1f;

    public float turnSpeed = 0.5f;
    public float turnSpeedRandom = 0.1f;

    /// <summary>
    /// Squared distances: sqrDistanceMin 1 means attack starts within 1 unit; sqrDistanceMax 100
    /// would mean 10 units.
    /// </summary>
    public float sqrDistanceMin = 1f;
    public float sqrDistance;
    public float sqrDistanceMax;

    public float attackReload;
    public float attackTimer;

    public float health = 100f;
    public float healthMax = 100f;

    public float attackTime = 1f;

    public GameObject screamMale;
    public GameObject screamFemale;
    public GameObject screamDog;

    public bool wantFight = false;

    private Transform player;
    public GameObject rocket;

    public GameObject[] models;

    private GameController gc;
    private Vector3 direction;

    private Animator animator;
    private NavMeshAgent agent;

    public Image healthBar;
    public GameObject deathParticles;
    public GameObject deathParticles2;
    /// <summary>
    /// Writes are ignored once health is at or below zero, so Death runs only once through this
    /// setter.
    /// </summary>
    public float Health {
        get { return health; }
        set {
            // Start assigns healthMax here, so the starting health must already be above zero or
            // the bar is never filled.
            if (health > 0) {
                health = value;
                if (health > healthMax) health = healthMax;
                if (healthBar) healthBar.fillAmount = health/healthMax;
                if (health <= 0) {
                    Death();
                }
            }
        }
    }

    public GameObject[] Wp;
    public GameObject WpCur;
    public GameObject PrevWp;

    string condition;

    /// <summary>
    /// Every assignment restarts the named animator state, even when the value is unchanged.
    /// </summary>
    public string Condition {
        get { return condition; }
        set {
            condition = value;
            if (animator) animator.Play(condition);
        }
    }

    float currentAttackTime;
    public bool isAttack;
    public bool alreadyAttack;

    GameObject model;

    void Awake(){
        if (models != null && models.Length > 0) {
            int rnd = Random.Range(0, models.Length);
            model = Instantiate(models[rnd]);
            // Picks gender from the model index: indices above 10 are treated as female.
            if (rnd > 10) {
                isMale = false;
            } else {
                isMale = true;
            }
            model.transform.parent = transform;
            model.transform.localPosition = Vector3.zero;
            model.transform.localEulerAngles = Vector3.zero;
        }
        // Each instance gets its own speed, ping and turn speed, e.g. 15 ± 3 gives 12 to 18.
        speed += Random.Range(-speedRandom, speedRandom);
        ping += Random.Range(-pingRandom, pingRandom);
        turnSpeed += Random.Range(-turnSpeedRandom, turnSpeedRandom);
        animator = GetComponentInChildren<Animator>();
    }

    // Use this for initialization
    void Start() {
        Health = healthMax;
        Condition = "Idle";
        gc = GameController.Instance;
        attackTimer = attackReload;

        player = gc.pl.transform;

        agent = GetComponent<NavMeshAgent>();
        // Agent is fetched here rather than in Awake, so Condition and Health must not touch it
        // before Start.
        agent.Resume();
        agent.SetDestination(player.transform.position);

        // Two out of three chasers fight (0 of 0..2 means wander).
        wantFight = Random.Range(0, 3) != 0;
        if (!wantFight) {
            Wp = GameObject.FindGameObjectsWithTag("SpawnPoint");
            WpCur = Wp[Random.Range(0, Wp.Length)];
            agent.SetDestination(WpCur.transform.position);
        }
    }

    void Update() {
        // Every 30th rendered frame the model is snapped back onto the root, undoing drift from
        // root-motion animation.
        if (Time.renderedFrameCount%30 == 0 && model) {
            model.transform.localPosition = Vector3.zero;
            model.transform.localEulerAngles=Vector3.zero;
        }
        if (isAttack) {
            currentAttackTime -= Time.deltaTime;
            if (currentAttackTime <= 0f) {
                currentAttackTime = 0f;
                alreadyAttack = false;
            }
        }

        sqrDistance = (transform.position - player.position).sqrMagnitude;
        // Beyond 60 units it leaves the attacker list and is removed; the rest of this frame still
        // runs.
        if (sqrDistance > 60*60) {
            playerController.Instance.attakers.Remove(gameObject);
            Destroy(gameObject);
        }
        if (wantFight) {
            if (sqrDistance > sqrDistanceMax) {
                Condition = "Idle";
                isAttack = false;
                agent.Stop();
                if (playerController.Instance.attakers.Contains(gameObject)) {
                    playerController.Instance.attakers.Remove(gameObject);
                }
                return;
            }
            // Between min and max range it runs at the player and counts as an attacker.
            if (sqrDistance > sqrDistanceMin) {
                Condition = "Run";
                isAttack = false;
                agent.Resume();
                agent.SetDestination(player.transform.position);
                if (!playerController.Instance.attakers.Contains(gameObject)) {
                    playerController.Instance.attakers.Add(gameObject);
                }
            } else {
                transform.LookAt(new Vector3(player.position.x, transform.position.y, player.position.z));
                Condition = "Attack";
                isAttack = true;
                // Zeroing velocity as well as stopping keeps the agent from sliding into the
                // player while attacking.
                agent.velocity = Vector3.zero;
                if (!playerController.Instance.attakers.Contains(gameObject)) {
                    playerController.Instance.attakers.Add(gameObject);
                }
                agent.Stop();

            }
        } else {
            if (agent.remainingDistance <5) {
                PrevWp = WpCur;
                WpCur = Wp[Random.Range(0, Wp.Length)];
                // Needs at least two distinct spawn points, otherwise this loop never ends.
                while (PrevWp==WpCur) {
                    WpCur = Wp[Random.Range(0, Wp.Length)];
                }
                agent.SetDestination(WpCur.transform.position);
            }

            // Wanderers only move while the player is within 20 units.
            if (sqrDistance > 20*20) {
                Condition = "Idle";
                agent.Stop();
                return;

            } else {
                Condition = "Run";
                agent.Resume();
            }


        }
    }

    void OnTriggerStay(Collider coll) {
        if (coll.gameObject.CompareTag("Player")) {
            // One hit per attackTime window; Update clears alreadyAttack when currentAttackTime
            // runs out.
            if (isAttack && !alreadyAttack) {
                alreadyAttack = true;
                currentAttackTime = attackTime;

                // Damage scales with attackTime, so 1 second gives 5 health.
                coll.gameObject.GetComponent<playerController>().Health -= 5f*attackTime;
                UIController.Instance.Damage();
            }
        } else if (coll.CompareTag("car") || coll.CompareTag("Water")) {
            Death();
        }
    }

    public void Death() {
        Condition = "Death";
        playerController.Instance.RemoveTargets(gameObject);
        var dist = transform.position-player.position;
        // Deaths within 5 units of the player (25 squared) add 25 Egg.
        if (dist.sqrMagnitude < 25) playerController.Instance.Egg += 25;
        agent.Stop();
        // Disabling the script stops Update, so no more movement or despawn checks; the object is
        // removed after 10 seconds.
        enabled = false;
        // A chaser added to a cop car at run time has no particles, model or health bar.
        if (deathParticles) {
            GameObject deathPart = Instantiate(deathParticles, transform.position + Vector3.up * 0.5f, Quaternion.identity);
            deathPart.transform.localScale = Vector3.one * 2f;
            Quaternion newRot = new Quaternion();
            newRot.eulerAngles = new Vector3(-90, 0, 0);
            GameObject deathPart2 = Instantiate(deathParticles2, transform.position, newRot);
            Destroy(deathPart, 1f);
            Destroy(deathPart2, 10f);
        }
        var scr = model ? model.GetComponent<MyScream>() : null;
        if (scr) {
            int rnd = Random.Range(0, scr.screams.Length);
            SoundSrc.Instance.PlaySound(scr.screams[rnd]);
        }
        foreach (var col in GetComponents<Collider>()) {
            col.enabled = false;
        }
        if (healthBar) healthBar.transform.parent.gameObject.SetActive(false);
        Destroy(gameObject, 10);
    }
}
