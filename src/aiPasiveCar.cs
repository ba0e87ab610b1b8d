using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Traffic car that drives straight, slows behind other cars, and as a cop turns into a chaser near
/// the player.
/// </summary>
public class aiPasiveCar : MonoBehaviour {
    public GameObject[] models;

    public float speed = 10.0f;
    public float speedModifier = 1.0f;
    public bool isCop;

    public bool inChase;

    public List<aiPasiveCar> otherCars;
    public bool stopped;
    public GenerationBlock generator;
    public bool isDestroyed;

    private Coroutine stopCoroutine = null;
    private build carBuild;
    private Rigidbody rb;

    public float spawnTime = 0f;

    void Awake() {
        GameObject newModel = Instantiate(models.RandomItem());
        // Cop status comes from the instantiated model's name.
        if (newModel.name.Contains("cop_seperate_mesh")) {
            isCop = true;
        }
        Quaternion rot = newModel.transform.rotation;
        newModel.transform.parent = transform;
        newModel.transform.localPosition = Vector3.zero;
        newModel.transform.localRotation = rot;

        carBuild = GetComponent<build>();
        spawnTime = Time.time;

    }

    void Start() {
        // Shifts 4 units to the right of its spawn point to sit in a lane.
        transform.position += transform.right * 4f;
        StartCoroutine(CheckDestroy());
        if (rb == null) {
            rb = gameObject.AddComponent<Rigidbody>();
            rb.constraints = RigidbodyConstraints.FreezeAll;
        }
    }

    void Update() {
        if (!inChase && !isDestroyed) {
            if (isCop) {
                float dist = (transform.position - playerController.Instance.transform.position).magnitude;
                if (dist < GameController.Instance.levelStats.policeChaseDistance) {
                    // Adding aiChaser and clearing coroutines ends the despawn check, so a chasing
                    // cop is never culled by distance.
                    // The added chaser has no inspector values: it chases within the distance that
                    // started the chase.
                    float chaseDistance = GameController.Instance.levelStats.policeChaseDistance;
                    gameObject.AddComponent<aiChaser>().sqrDistanceMax = chaseDistance * chaseDistance;
                    carBuild.health = 5000;
                    StopAllCoroutines();
                    inChase = true;
                }
            }
            transform.position += transform.forward * Time.deltaTime * speed * speedModifier;
        }
    }

    void OnTriggerEnter(Collider col) {
        if (!inChase) {
            if (col.CompareTag("car")) {
                aiPasiveCar car = col.GetComponent<aiPasiveCar>();
                // Only moving cars cause a stop, so two stopped cars do not hold each other
                // forever.
                if (car != null && !car.stopped) {
                    otherCars.Add(car);
                    if (stopCoroutine == null) {
                        stopped = true;
                        stopCoroutine = StartCoroutine(CarStop());
                    }
                }
            }
        }
    }

    void OnTriggerExit(Collider col) {
        if (col.CompareTag("car")) {
            aiPasiveCar car = col.GetComponent<aiPasiveCar>();
            if (car != null) {
                otherCars.Remove(car);
            }
        }
    }

    void OnCollisionEnter(Collision col) {
        if (col.collider.CompareTag("car")) {
            // A crash within 2 seconds of spawning is treated as a spawn overlap and the car is
            // simply removed, freeing its generator slot.
            if (Time.time > spawnTime + 2f) {
                carBuild.Damage(10000);
            } else {
                if (generator != null) {
                    generator.spawnedCars--;
                }
                Destroy(gameObject);
            }
        } else if (inChase && col.collider.CompareTag("building")) {
            build buildScr = col.gameObject.GetComponent<build>();
            buildScr.Damage(10000);
        }
    }

    IEnumerator CarStop() {
        // Lerp by 0.9 per frame: 1 → 0.1 → 0.01, reaching 0 only through float underflow.
        while (speedModifier > 0) {
            speedModifier = Mathf.Lerp(speedModifier, 0f, 0.9f);
            yield return 0;
        }
        while (otherCars.Count > 0) {
            //убираем замененные машинки
            for (int i = 0; i < otherCars.Count; i++) {
                if (otherCars[i] == null || otherCars[i].gameObject == null) {
                    otherCars.RemoveAt(i);
                    i--;
                }
            }
            yield return new WaitForSeconds(0.57f);
        }
        stopped = false;
        stopCoroutine = null;
        // Accelerates back to full speed unless a new stop began meanwhile.
        while (speedModifier < 1f && stopCoroutine == null) {
            speedModifier = Mathf.Lerp(speedModifier, 1f, Time.deltaTime * 24f);
            yield return 0;
        }
    }

    IEnumerator CheckDestroy() {
        while (true) {
            float distance = (transform.position - playerController.Instance.transform.position).magnitude;
            // Beyond 300 units the car frees its generator slot and is removed; checks run every
            // 3.7–4.7 seconds.
            if (distance > 300f) {
                if (generator != null) {
                    generator.spawnedCars--;
                }
                Destroy(gameObject);
            }
            yield return new WaitForSeconds(3.7f + Random.value);
        }
    }
}
