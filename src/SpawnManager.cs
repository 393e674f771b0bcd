using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the car models of the player and the bots, the cars the player owns, and the garage that
/// shows them.
/// </summary>
public class SpawnManager : MonoBehaviour
{
    public static SpawnManager Instance;
    public List<AiList> AiList = new List<AiList>();
    public List<CarList> carLists = new List<CarList>();
    public List<Car> playerCars = new List<Car>();
    [SerializeField] private Transform garage;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Takes the owned cars that GameDataManager fetched; in the garage, each is shown by the car
    /// object of its model.
    /// </summary>
    public void GetPlayerCars(bool inGarage)
    {
        playerCars = new List<Car>(GameDataManager.instance.nftCars.user_owned_cars);
        if (!inGarage)
        {
            return;
        }
        foreach (Transform shown in garage)
        {
            Destroy(shown.gameObject);
        }
        foreach (Car car in playerCars)
        {
            CarList model = carLists.Find(c => c.CarName == car.CarName);
            if (model != null)
            {
                Instantiate(model.carObj, garage);
            }
        }
    }
}
