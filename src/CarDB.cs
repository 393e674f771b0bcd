using UnityEngine;

/// <summary>
/// The car database that CarManager pages through.
/// </summary>
[CreateAssetMenu(fileName = "CarDB", menuName = "ScriptableObjects/CarDB", order = 1)]
public class CarDB : ScriptableObject
{
    public CarSelection[] car;

    public int carCount
    {
        get { return car.Length; }
    }

    public CarSelection GetSelectedCar(int index)
    {
        return car[index];
    }
}
