using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Car selection screen that cycles through carDB entries, shows the name and icon, and saves the
/// choice under "selectedOption".
/// </summary>
public class CarManager : MonoBehaviour
{
    [Header("Car Stats")]
    [SerializeField] private List<CarStats> carStats = new List<CarStats>(); //TO VIEW THE CAR STATS

    [Header("Car Objects")]
    [SerializeField] private List<GameObject> carObjects = new List<GameObject>();//STORES REFERENCES TO CAR OBJECTS

    [SerializeField] private CarDB carDB;//STORES THE DATA BASE WITH ALL THE CAR SELECTION CLASSES

    [SerializeField] private TextMeshProUGUI carNameText;// ASSIGN THE CAR NAME TEXT

    [SerializeField] private SpriteRenderer selectedCarSprite;//ASSIGN THE SPRITECONTROLLER FOR THE CAR

     [Header("UI Elements")]
    //UI Elements
    [SerializeField] private Image topSpeedUI;
    [SerializeField] private Image accelerationUI;
    [SerializeField] private Image handlingUI;
    [SerializeField] private Image durabilityUI;

    private int index=0;//stores the index number

    [SerializeField] private bool isCarSelected;//CHECK IF CAR IS SELECTED BEFORE SHOWING THE CAR STATS

    private int selectedOption = 0;//Keep track of the current car selection index


    private GameObject currentObject;

    private void Awake()
    {
        // Runs in Awake so a car object is active before Start loads the saved choice.
        SetCurrentObject();
    }

    private void Start()
    {
        //CHECKS OF THERE IS A SELECTED OPTION IN PLAYER PREF
        if (!PlayerPrefs.HasKey("selectedOption"))
        {
            selectedOption = 0;
        }
        else
        {
            // A saved value is used unchecked; a value outside 0 to carCount - 1 reaches carDB as
            // is.
            Load();//it will update the selected option to the one that is stored in player prefs
        }

        UpdateCar(selectedOption);//updates only that car

        SetCurrentObject();
    }

    private void DisplayCarStatsUI()
    {
        // Stats are read on a 0 to 100 scale; for example topSpeed 75 becomes 0.75, and the bar
        // fills three quarters of its width.
        float topSpeedAmount=carStats[index].topSpeed/100f;
        float accelerationAmount=carStats[index].accleration/100f;
        float handlingAmount=carStats[index].handling/100f;
        float durabilityAmount=carStats[index].maxHealth/100f;

        // Only the right anchor moves, so each bar's width follows the stat while its left edge
        // stays fixed.
        topSpeedUI.rectTransform.anchorMax=new Vector2(topSpeedAmount,1f);
        accelerationUI.rectTransform.anchorMax=new Vector2(accelerationAmount,1f);
        handlingUI.rectTransform.anchorMax=new Vector2(handlingAmount,1f);
        durabilityUI.rectTransform.anchorMax=new Vector2(durabilityAmount,1f);

        topSpeedUI.rectTransform.right=new Vector3(0,0,0);
        accelerationUI.rectTransform.right=new Vector3(0,0,0);
        handlingUI.rectTransform.right=new Vector3(0,0,0);
        durabilityUI.rectTransform.right=new Vector3(0,0,0);
    }

    private void UpdateCar(int selectedOption)
    {
        //SELCECT A CAR AND THEN STORE IN CAR SELECTION
        CarSelection carSelection = carDB.GetSelectedCar(selectedOption);

        //ASSIGNS THE CARS SPRITE AND CAR NAME BEFORE SELCTING A SPECIFIC CAR
        selectedCarSprite.sprite = carSelection.carIcon;
        carNameText.text = carSelection.carName;
    }
    private void SetCurrentObject()
    {
        if(currentObject!=null)
        {
            // Hides the previous car so only one car object is shown at a time.
            currentObject.SetActive(false);
        }
        index=selectedOption;
        currentObject=carObjects[index];
        currentObject.SetActive(true);

        //SHOWS THE CAR STATS IF A CAR HAS BEEN SELECTED
        if(isCarSelected)
        {
            DisplayCarStatsUI();     
        }

    }

    public void NextOption()
    {
        //INCREASES THE SELECTION BY ONE
        selectedOption++;

        //CHECKS IF THE SELECTED INDEX IS HIGHER THAN THE PAGE NUMBER
        if (selectedOption >= carDB.carCount)
        {
            selectedOption = 0;
        }

        UpdateCar(selectedOption);

        SetCurrentObject();

        // Saves on every change so the choice survives a restart.
        Save();
    }
    public void PrevOption()
    {
        //UPDATES TO THE PREVIOUS SELECTION
        selectedOption--;
        //SKIP TO THE LAST PAGE
        if (selectedOption < 0)
        {
            // Wraps below the first car to the last; with carCount 3, option 0 goes to 2.
            selectedOption = carDB.carCount - 1;
        }

        UpdateCar(selectedOption);

        SetCurrentObject();

        Save();
    }

    private void Load()
    {
        selectedOption = PlayerPrefs.GetInt("selectedOption");
    }

    private void Save()
    {
        PlayerPrefs.SetInt("selectedOption", selectedOption);
    }

}
