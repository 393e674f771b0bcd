using UnityEngine;

/// <summary>
/// One entry in the car database: the display name, icon and prefab for a selectable car.
/// </summary>
[System.Serializable]
public class CarSelection
{
    public string carName;
    public Sprite carIcon;//stores the cars sprite
    public GameObject carPrefab;
}
