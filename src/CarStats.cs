/*
 * A component holding a car's stats; CarManager divides four of them by 100 to size bars.
 */
using UnityEngine;

public class CarStats : MonoBehaviour
{
    public float maxHealth;
    public float topSpeed;
    public float accleration;
    public float acclerationTime;
    public float DeacclerationTime;
    public float handling;
    [Range(0,100)]public float nitro;
    public float ObstacleDodgeProbability;
    public float PowerUseProbability;
}
