/*
 * At start, turns on the fuel canvas, but only when the canvas manager instance exists and its
 * LoadFuel flag is set.
 */
using UnityEngine;

public class HomeScreenInit : MonoBehaviour
{
    void Start()
    {
        Init();
    }

    private void Init()
    {
        if(New_CanvasManager.instance != null && New_CanvasManager.instance.LoadFuel)
        {
            New_CanvasManager.instance.FuelCanvasManager(true);
        }
    }
}
