/*
 * Keeps a race order for the top dashboard, rebuilt every frame from the objects tagged Player and
 * Enemy and sorted by how far right each one is.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The top dashboard; keeps the cars in race order, leader first, by x position.
/// </summary>
public class Hud : MonoBehaviour
{
    public Carsinrace[] sortedCars;

    private void Update()
    {
        GetSortedCarArray();
    }

    public Carsinrace[] GetSortedCarArray()
    {
        List<Carsinrace> cars = new List<Carsinrace>();
        // With no Player-tagged object the order holds only rivals.
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            cars.Add(new Carsinrace { name = "You", car = player });
        }
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            cars.Add(new Carsinrace { name = enemy.GetComponent<AICar>().AiProfileName, car = enemy });
        }
        // OrderByDescending is stable, so the player, added first, stays ahead of a rival at the
        // same x; at x 40 against 45 the rival leads.
        sortedCars = cars.OrderByDescending(c => c.car.transform.position.x).ToArray();
        return sortedCars;
    }
}
