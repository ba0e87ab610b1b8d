/*
 * Drives the player character each frame: Update drains health over time, refills the egg meter,
 * builds a movement vector from input, jump, bounce and a constant downward pull, and moves the
 * CharacterController with it. Input arrives through MoveAndRotate, Jump, Attack and BtnEgg.
 * Trigger contacts with tagged colliders deal delayed damage to enemies, eat worms to refill
 * health and egg, or kill the player in water. The Health and Egg setters clamp to their maxima
 * and update UI fill bars. Health at or below zero calls Die, which disables the component and
 * reports a loss to GameController until Ressurect re-enables it. Upgrade values saved by the shop
 * are read once in Start.
 */
using Fyber;
using VALTAZA;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class playerController : MonoBehaviour
{
    static playerController instance;
    /// <summary>
    /// Finds the scene instance on first access and caches it; this stays null while no
    /// playerController exists in the scene.
    /// </summary>
    public static playerController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<playerController>();
            }
            return instance;
        }
    }
    public CharacterController cc;
    /// <summary>
    /// MoveAndRotate sets rotTo and moveTo as input targets. Update eases rotate toward rotTo, and
    /// absMoveTo is the speed sent to the animator.
    /// </summary>
    float rotate, rotTo, moveTo, absMoveTo;

    public float adsTime = 150;

    public GameObject sndHiss;
    public GameObject sndAttack;
    public AudioSource summonSound;

    [HideInInspector]
    Vector3 jumpDirection;
    Vector3 runDirection;
    Vector3 bounceDirection;
    Vector3 moveDirection;

    public Transform startPose;
    public Rigidbody rb;
    public List<Chick> chicksin;

    #region Health
    /// <summary>
    /// These hold the Time.time and levelStats.distance of the most recent health decrease, and are
    /// used to measure damage-free stretches for challenges.
    /// </summary>
    float lastDamage;
    float lastDamageDistance;

    public float health = 100;
    public float LastDamage
    {
        get
        {
            return lastDamage;
        }
    }

    public float Health
    {
        get
        {
            return health;
        }
        // Writes are ignored once health is at or below zero, so only Ressurect, which sets the
        // field directly, can revive. Any decrease counts as damage, including the per-frame drain
        // from Update.
        set
        {
            if (health > 0)
            {
                if (health > value)
                {
                    var stats = GameController.Instance.levelStats;
                    foreach (var challenge in GameController.Instance.selectedChallenges)
                    {
                        // A no-damage challenge other than the bought one is marked complete only
                        // when both the time check and the distance-since-last-damage check pass.
                        if (challenge.index != GameController.Instance.levelStats.boughtChallenge && challenge.noDamage)
                        {
                            var tc = challenge.neededTime <= lastDamage - stats.time;
                            var dc = challenge.neededDistance <= stats.distance - lastDamageDistance;

                            if (tc && dc)
                                challenge.isCompleted = true;
                        }
                    }
                    lastDamage = Time.time;
                    lastDamageDistance = stats.distance;
                    GameController.Instance.levelStats.noDamage = false;
                }
                health = value;
                if (health > healthMax)
                    health = healthMax;

                // The bar shows the ratio; for example, 40 of 100 fills 0.4.
                healthBar.fillAmount = health / healthMax;
                if (health <= 0)
                    Die(string.Empty);
            }
        }
    }
    public Image healthBar;
    float damage;
    public float totalTime;
    #endregion

    #region Eggs
    public float egg = 100;
    public Image eggBar;
    float eggSpeedFiling;

    public float Egg
    {
        get
        {
            return egg;
        }
        set
        {
            // Only the upper bound is clamped, so the value can go below zero.
            egg = value;
            if (egg > eggMax)
                egg = eggMax;

            eggBar.fillAmount = egg / eggMax;
        }
    }
    #endregion

    #region Speed

    public float speedModifier = 1;

    public int speed;
    #endregion

    public float healthMax = 100, eggMax = 100;

    #region Model
    public int idModel;
    public modelController[] playerModel;
    #endregion

    public GameObject enemyExplosion;

    public GameObject attackParticles;
    public GameObject[] graves;
    public GameObject btnEgg;
    public GameObject eggPrefab;

    private float scaleLerp = 1;

    public Animator anim;

    public int chicks;
    public Text txtChicks, txtPauseInfo;

    string condition;
    public string Condition
    {
        get
        {
            return condition;
        }
        set
        {
            condition = value;
            if (condition == "Attack")
            {
                sndAttack.SetActive(true);
            }
            else
                sndAttack.SetActive(false);
        }
    }
    bool once;

    GameController gc;

    public float speedJump = 15;
    public float healthDecreceRate = 1;

    Coroutine bounceCoroutine;
    float bounceWeight;

    public float attackTime;
    float currentAttackTime;
    public bool isJump, isAttack;
    public bool alreadyAttack;

    public float currentSpeedJump;

    public List<GameObject> attakers;

    public GameObject targetAttack;
    public GameObject TargetAttack
    {
        get
        {
            return targetAttack;
        }
        set
        {
            targetAttack = value;
        }
    }

    void Awake()
    {
        // Runs the setters at full health and an empty egg meter, then shows only the model saved
        // under idModel, which is 0 when the key is absent. The saved index must lie within
        // playerModel.
        Health = healthMax;
        Egg = 0;
        idModel = PlayerPrefs.GetInt("idModel");
        foreach (var item in playerModel)
            item.gameObject.SetActive(false);
        playerModel[idModel].gameObject.SetActive(true);
    }

    void Start()
    {
        var spawnPoints = GameObject.FindGameObjectsWithTag("SpawnPoint");
        // The integer Random.Range excludes its upper bound, so any tagged spawn point can be
        // chosen. At least one SpawnPoint must exist.
        transform.position = spawnPoints[Random.Range(0, spawnPoints.Length)].transform.position;
        startPose.position = transform.position;
        if (PlayerPrefs.GetInt("NeedShowAds") == 1)
        {
            StartCoroutine("ShowAds");
        }
        anim = GetComponentInChildren<Animator>();
        gc = GameController.Instance;
        rb = GetComponent<Rigidbody>();
        cc = GetComponent<CharacterController>();

        Time.timeScale = 1;
        #region parameters

        // The defaults equal the shop's level-0 values. Speed is rounded before the multiply by 7:
        // 2 gives 14, 2.5 rounds to the even 2 and also gives 14, and 3 gives 21.
        damage = !PlayerPrefs.HasKey("ItemValue0") ? 10 : PlayerPrefs.GetFloat("ItemValue0");
        speed = Mathf.RoundToInt(!PlayerPrefs.HasKey("ItemValue2") ? 2 : PlayerPrefs.GetFloat("ItemValue2")) * 7;
        float itemValue4 = !PlayerPrefs.HasKey("ItemValue4") ? 15 : PlayerPrefs.GetFloat("ItemValue4");
        // This is the fill rate per second, so an empty egg fills in itemValue4 seconds; for
        // example, 100 / 15 is about 6.67 per second.
        eggSpeedFiling = eggMax / itemValue4;
        #endregion
    }

    void Update()
    {

        // Each chick without a target gets a random current attacker, provided any attackers
        // exist.
        foreach (var item in chicksin)
        {
            if (attakers.Count != 0 && item.TargetAttack == null)
                item.TargetAttack = attakers.RandomItem();
        }
        // The drain goes through the Health setter, so it also restamps lastDamage every frame.
        Health -= Time.deltaTime * healthDecreceRate;
        // The GUI refreshes only every 20th rendered frame, because UpdateGUI searches the scene
        // by tag.
        if (Time.renderedFrameCount % 20 == 0)
            UpdateGUI();

        RegenerateEgg(Time.deltaTime * eggSpeedFiling);
        totalTime += Time.deltaTime;
        rotate = Mathf.Lerp(rotate, rotTo, 10 * Time.deltaTime);

        jumpDirection = transform.up * currentSpeedJump;
        // For example, moveTo 1, speed 14 and speedModifier 1 give 1.4 units per second forward.
        // Attacking zeroes this.
        runDirection = transform.forward * moveTo * speed * speedModifier / 10;
        if (isAttack)
            runDirection = Vector3.zero;
        // The bounce fades out through bounceWeight, clamped to 0..1. The constant 5-unit downward
        // term keeps pushing the controller toward the ground.
        moveDirection = runDirection + jumpDirection + bounceDirection * Mathf.Clamp01(bounceWeight) - transform.up * 5;
        // Recorded distance is run speed scaled by 1/3.1 per second.
        GameController.Instance.levelStats.distance += runDirection.magnitude * Time.deltaTime / 3.1f;
        Move();

        if (isJump)
        {
            // Vertical speed falls by 40 per second. With speedJump 15, the jump ends on landing
            // or after at most 0.75 s, when speed reaches -15.
            currentSpeedJump -= 40f * Time.deltaTime;
            if (cc.isGrounded || currentSpeedJump <= -speedJump)
            {
                currentSpeedJump = 0;
                isJump = false;
                anim.SetBool("Jump", false);
            }
        }
        if (isAttack)
        {
            // The timer is reset to exactly 0 on expiry, which Attack requires before it starts
            // another attack.
            currentAttackTime -= Time.deltaTime;
            if (currentAttackTime <= 0)
            {
                currentAttackTime = 0;
                isAttack = false;
            }
        }

        reviewCondition();
    }


    void reviewCondition()
    {
        if (Health == 0) return;

        // The Speed parameter is sent only while neither jumping nor attacking.
        if (isJump || isAttack) return;
        anim.SetFloat("Speed", absMoveTo);

    }

    public void Attack()
    {
        if (!isJump && !isAttack && currentAttackTime == 0)
        {
            currentAttackTime = attackTime;
            isAttack = true;
            // Cleared so that OnTriggerStay can land exactly one hit during this attack.
            alreadyAttack = false;
            StartCoroutine(playAttackSound());
            anim.SetTrigger("Attack");
        }
    }

    public void Jump()
    {
        // Jumps start only from the ground and never during an attack.
        if (!isJump && !isAttack && cc.isGrounded)
        {
            currentSpeedJump = speedJump;
            isJump = true;
            anim.SetBool("Jump", true);
        }
    }

    public void BtnEgg()
    {
        // The egg must be exactly full; the clamp in the setter lets regeneration reach eggMax
        // exactly.
        if (Egg == eggMax)
        {
            Egg = 0;
            Quaternion rotation = new Quaternion();
            rotation.eulerAngles = new Vector3(-90, 0, 0);
            // Spawns the egg slightly above and behind the player, tilted -90 degrees on X.
            Instantiate(eggPrefab, transform.position + Vector3.up * 0.15f + transform.forward * (-0.25f), rotation);
            summonSound.Play();
        }
    }

    void Move()
    {
        cc.Move(moveDirection * Time.deltaTime);
        // One unit of rotate turns 120 degrees per second.
        transform.Rotate(Vector3.up, rotate * Time.deltaTime * 120);
    }

    public void Bounce(ContactPoint contactPoint, float force)
    {
        // Only one bounce runs at a time, and calls made while it is active are ignored.
        if (bounceCoroutine == null)
            bounceCoroutine = StartCoroutine(ApplyBounce(contactPoint, force));
    }

    IEnumerator ApplyBounce(ContactPoint contactPoint, float force)
    {
        var direction = contactPoint.normal;

        // Force scales both strength and duration. Strength also uses the current run speed, so a
        // standing player gets no push. With force 2, the weight falls linearly from 1 to 0 over 1
        // s.
        var duration = 0.5f * force;
        bounceDirection = direction * runDirection.magnitude * force;

        var t = Time.time + duration;

        bounceWeight = 1;

        while (bounceWeight > 0)
        {
            // The weight can dip below zero on the final frame; Update clamps it.
            bounceWeight = (t - Time.time) / duration;
            yield return 0;
        }

        bounceCoroutine = null;
    }

    public void MoveAndRotate(float _rotTo, float _moveTo)
    {
        if (!isAttack)
        {
            // Input is divided by 10 for movement and by 100 for rotation. Backward motion is cut
            // to a third: -10 gives -1, which becomes -0.333, with absMoveTo 0.333. Movement input
            // is ignored while attacking, but rotation still applies.
            moveTo = _moveTo / 10f;
            absMoveTo = moveTo >= 0 ? moveTo : -moveTo;
            if (moveTo < 0)
            {
                moveTo /= 3;
                absMoveTo /= 3;
            }
            if (!isJump)
                reviewCondition();
        }

        rotTo = _rotTo / 100f;

    }

    void Regenerate()
    {
        // This goes through the setter at full value and adds one to damageWithoutDying.
        Health = healthMax;
        GameController.Instance.levelStats.damageWithoutDying += 1;
    }

    void RegenerateEgg(float value)
    {
        Egg += value;
    }

    void RegenerateAllEgg()
    {
        Egg = eggMax;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Water"))
            Die("drown");
    }

    void OnTriggerStay(Collider coll)
    {

        // Fires every physics step while overlapping. Only the first enemy touched during an
        // attack becomes the target, and DamageEnemy hits it 0.6 s later.
        if (coll.CompareTag("enemy"))
        {
            if (isAttack && !alreadyAttack)
            {
                alreadyAttack = true;
                TargetAttack = coll.gameObject;
                StartCoroutine("DamageEnemy");
            }
        }
        else if (coll.CompareTag("Worm"))
        {
            Destroy(coll.gameObject);
            Regenerate();
            RegenerateAllEgg();
        }
        else if (coll.CompareTag("DestroyableProps"))
        {
            if (isAttack)
            {
                // Attacking a prop adds a DestroyableProps component to it.
                coll.gameObject.AddComponent<DestroyableProps>();
            }
        }
    }

    /// <summary>
    /// Also clears any chick aimed at the target, so that Update can retarget those chicks next
    /// frame.
    /// </summary>
    public void RemoveTargets(GameObject target)
    {
        attakers.Remove(target);
        foreach (var item in chicksin)
        {
            if (item.TargetAttack == target)
                item.TargetAttack = null;
        }
    }

    IEnumerator playAttackSound()
    {
        sndAttack.SetActive(true);
        yield return new WaitForSeconds(0.6f);
        sndAttack.SetActive(false);
    }

    IEnumerator DamageEnemy()
    {


        yield return new WaitForSeconds(0.6f);

        if (TargetAttack != null)
        {
            TargetAttack.GetComponent<aiChaser>().Health -= damage;

            // Drops the target once its aiChaser is disabled after the hit.
            if (!TargetAttack.GetComponent<aiChaser>().enabled)
                TargetAttack = null;
        }
    }



    void Die(string _Condition)
    {
        // Disabling the component stops Update, which halts the drain, movement and timers.
        enabled = false;
        anim.SetTrigger("Die");
        // The Condition setter enables the attack sound only for "Attack", so dying silences it.
        // Ressurect checks for "drown".
        Condition = _Condition;
        gc.Lose();
    }

    public void Ressurect()
    {

        enabled = true;
        if (Condition == "drown")
        {
            transform.position = startPose.position;
            Condition = string.Empty;
        }
        // Assigned directly because the setter ignores writes while health is at or below zero.
        // Regenerate then refreshes the bar and counts the revival.
        health = healthMax;
        Regenerate();
        playerModel[idModel].gameObject.SetActive(true);
        playerModel[idModel].enabled = true;
        anim.SetTrigger("UnDie");
    }

    void UpdateGUI()
    {
        // The flock size is the count of objects tagged Chick in the scene.
        chicks = GameObject.FindGameObjectsWithTag("Chick").Length;
        txtChicks.text = " :  " + chicks;
        if (Egg == eggMax)
        {
            btnEgg.SetActive(true);
        }
        else
            btnEgg.SetActive(false);

        txtPauseInfo.text = "Flock size : " + chicks + " vampire's" + "\nDistance : " + Mathf.RoundToInt(GameController.Instance.levelStats.distance) + " meters";

    }
}
