using UnityEngine;

/// <summary>
/// City block that spawns the traffic; a car far from the player gives its slot back.
/// </summary>
public class GenerationBlock : MonoBehaviour {
    public GameObject carPrefab;
    public Transform[] spawnPoints;
    public int maxCars = 2;
    public int spawnedCars;

    void Update() {
        // One car a frame while slots are free.
        if (spawnedCars < maxCars) {
            Transform point = spawnPoints.RandomItem();
            GameObject car = Instantiate(carPrefab, point.position, point.rotation);
            car.GetComponent<aiPasiveCar>().generator = this;
            spawnedCars++;
        }
    }
}
