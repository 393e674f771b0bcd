using UnityEngine;


/// <summary>
/// Older car picker that cycles through car objects and saves the index for LoadPlayerCar.
/// </summary>
public class N_CarSelection : MonoBehaviour
{
    public GameObject[] cars;

    private int selectedCar;

    void Start()
    {
        // Retrieve the selected car index from PlayerPrefs
        selectedCar = PlayerPrefs.GetInt("selectedCar", 0);
        // The scene shows the first car; show the saved one in its place.
        cars[0].SetActive(false);
        cars[selectedCar].SetActive(true);

    }

    public void NextCar()
    {
        cars[selectedCar].SetActive(false);
        // Wraps forward; with 4 cars, index 3 goes to 0.
        selectedCar = (selectedCar + 1) % cars.Length;
        cars[selectedCar].SetActive(true);

    }
    public void PreviousCar()
    {
        cars[selectedCar].SetActive(false);
        selectedCar--;

        if (selectedCar < 0)
        {
            // Wraps backward; with 4 cars, index -1 becomes 3.
            selectedCar += cars.Length;
        }
        cars[selectedCar].SetActive(true);
    }

    public void StartGame()
    {
       PlayerPrefs.SetInt("selectedCar", selectedCar);
    }
}
