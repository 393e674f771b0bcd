/*
 * Spawns, unrotated at spawnPoint, the prefab at the saved selectedCar index, which is 0 when
 * unset.
 */
using UnityEngine;

public class LoadPlayerCar : MonoBehaviour
{
    public GameObject[] carPrefabs;
    public Transform spawnPoint;

    void Start()
    {
        int selectedCar = PlayerPrefs.GetInt("selectedCar");
        GameObject prefab = carPrefabs[selectedCar];
        Instantiate(prefab, spawnPoint.position, Quaternion.identity);
    }
   
}
