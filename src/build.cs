using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Breakable object: buildings sink, cars and props turn physical, and each destruction gives score
/// and either chasers or coins.
/// </summary>
public class build : MonoBehaviour {
    public ObjectType type;
    public int chasersToSpawn = 8;
    public int coinsToSpawn = 1;
    public bool isDestroyed;

    public int health;
    private bool firstDamage = true;

    public float height;
    private bool isDown;
    private float forceAmount;
    private float forceFactor;
    private Quaternion startRotation;

    public bool haveCoin;
    public Transform coinPos;
    public GameObject coinObj;
    private GameController gc;
    public GameObject buildCrashed;
    public GameObject crashPart;
    private Collider collider;
    private Rigidbody rb;

    void Start() {
        gc = GameController.Instance;
        if (haveCoin) {
            if (Random.Range(0, 100) < 50) {
                GameObject coin = Instantiate(coinObj, coinPos.position, Quaternion.identity);
                coin.transform.SetParent(coinPos);
            }
        }
        if (type == ObjectType.Building) {
            // Buildings ignore the inspector value and always take three hits, though any damage
            // of 3 or more flattens them at once.
            health = 3;
        }
        // Sinking building is removed after falling below y = -100.
        height = -100;
        startRotation = transform.rotation;
        rb = GetComponent<Rigidbody>();
    }

    void Update() {
        if (health <= 0 && type == ObjectType.Building) {


            if (transform.position.y > height) {
                transform.position -= transform.up * Time.deltaTime * 15;
                if (haveCoin) {
                    if (coinPos.position.y <= 3)
                        coinPos.SetParent(null);
                }
                // forceAmount swings 0→1→0 every 0.4 seconds, wobbling the rotation as it sinks.
                if (!isDown) {
                    forceAmount += Time.deltaTime * 5;
                    if (forceAmount >= 1)
                        isDown = !isDown;
                } else {
                    forceAmount -= Time.deltaTime * 5;
                    if (forceAmount <= 0)
                        isDown = !isDown;
                }
                transform.rotation = Quaternion.Lerp(startRotation, Quaternion.Euler(new Vector3(transform.eulerAngles.x, startRotation.eulerAngles.y + 0.1f, transform.eulerAngles.z)), forceAmount);
            } else {
                Destroy(gameObject);
            }
        }
    }

    public void Damage(int dam) {
        Damage(dam, playerController.Instance.transform.position);
    }

    public void Damage(int dam, Vector3 source) {
        // Later damage does nothing, so score and spawns happen once.
        if (isDestroyed) return;
        if (type == ObjectType.Object || type == ObjectType.SolidObject || type == ObjectType.Car) {
            // Physics props get a frozen body on first hit so later cases can release it.
            if (rb == null) {
                rb = gameObject.AddComponent<Rigidbody>();
                rb.constraints = RigidbodyConstraints.FreezeAll;
            }
        }
        health -= dam;
        if (health <= 0) {
            GameObject part;
            switch (type) {
                case ObjectType.Building:
                    GameController.Instance.levelStats.buildings++;
                    GetComponent<BoxCollider>().enabled = false;
                    Instantiate(buildCrashed, transform.position, transform.rotation);
                    part = Instantiate(crashPart, transform.position, transform.rotation);
                    Destroy(part, 3);
                    break;
                case ObjectType.Car:
                    GameController.Instance.levelStats.cars++;
                    part = Instantiate(crashPart, transform.position, crashPart.transform.localRotation);
                    Destroy(part, 3);
                    aiPasiveCar c = GetComponent<aiPasiveCar>();
                    if (c != null) {
                        c.isDestroyed = true;
                    }
                    aiChaser d = GetComponent<aiChaser>();
                    if (d != null) {
                        d.enabled = false;
                    }
                    rb.useGravity = true;
                    rb.constraints = RigidbodyConstraints.None;
                    break;
                case ObjectType.Object:
                    rb.constraints = RigidbodyConstraints.None;
                    rb.useGravity = true;
                    rb.isKinematic = false;
                    gameObject.layer = 10;
                    Destroy(gameObject, 2);

                    break;
                case ObjectType.SolidObject:
                    rb.useGravity = true;
                    rb.constraints = RigidbodyConstraints.None;
                    rb.isKinematic = false;
                    rb.AddExplosionForce(100, source, 100);
                    Destroy(gameObject, 2);
                    type = ObjectType.Object;
                    break;
            }
            // Even split between spawning chasers and dropping coins.
            if (Random.value < 0.5f) {
                for (int i = 0; i < chasersToSpawn; i++) {
                    // Keeps the chaser count at maxChasers by removing the oldest first.
                    while (GameController.Instance.chasersList.Count >= GameController.Instance.maxChasers) {
                        Destroy(GameController.Instance.chasersList[0]);
                        GameController.Instance.chasersList.RemoveAt(0);
                    }
                    GameObject chaser = Instantiate(GameController.Instance.chasers.RandomItem(), transform.position, Quaternion.identity);
                    GameController.Instance.chasersList.Add(chaser);
                }
            } else {
                for (int i = 0; i < coinsToSpawn; i++) {
                    Instantiate(GameController.Instance.coinPrefab, transform.position + Vector3.up * 2f, Quaternion.identity);
                }
            }

            gc.soundSouce.PlayOneShot(gc.soundClip[1], 0.5f);
            gc.score += 250;
            isDestroyed = true;

        }
    }
}
