using UnityEngine;

/// <summary>
/// Opens and closes the home scene's fuel and garage canvases.
/// </summary>
public class New_CanvasManager : MonoBehaviour
{
    public static New_CanvasManager instance;
    /// <summary>
    /// Set when the home scene should open on the fuel canvas.
    /// </summary>
    public bool LoadFuel;
    [SerializeField] private GameObject fuelCanvas;
    [SerializeField] private GameObject garageCanvas;

    private void Awake()
    {
        instance = this;
    }

    public void FuelCanvasManager(bool show)
    {
        fuelCanvas.SetActive(show);
    }

    public void GarageCanvas(bool show)
    {
        garageCanvas.SetActive(show);
    }

    /// <summary>
    /// Reloads the owned cars into the garage.
    /// </summary>
    public void GarageUpdate()
    {
        GameDataManager.instance.CarAsNFTGarage();
    }
}
