/*
 * Shows race progress for the player and the AI cars as a share of the distance from world x = 0
 * to the finish line's x position. Start reads the finish line, taking any FinishLine in the scene
 * if none is assigned. After a two-second wait it finds the cars by the Player and Enemy tags.
 * Until the player car is found, Update does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    [SerializeField]private GameObject Car;
    [SerializeField]private GameObject finishLine;
    [SerializeField]private GameObject[] AiCar;

    [SerializeField]private Slider[] Aiprogressbar;
    [SerializeField]private Image progressbar;  // UI Image progress bar
    private Slider progressbarSlider;
    private float maxDistance;

    void Start()
    {
        progressbar = GetComponentInChildren<Image>();  
        progressbarSlider = GetComponent<Slider>();
        
        if (finishLine == null)
        {
            finishLine = FindObjectOfType<FinishLine>().gameObject;
        }
        maxDistance = finishLine.transform.position.x;

        StartCoroutine(FindPlayerCar());
    }

    void Update()
    {
        if (Car != null)
        {
            if (progressbar.fillAmount < 1f)
            {
                // With the finish line at x 400 and the car at x 100, the fill is 0.25. Updating
                // stops once the fill reaches 1.
                progressbar.fillAmount = Car.transform.position.x / maxDistance;
            }

            for(int i=0;i<AiCar.Length;i++)
            {
                if (progressbar.fillAmount < 1f)
            {
                Aiprogressbar[i].value = AiCar[i].transform.position.x / maxDistance;
            }   
        }

            if (progressbarSlider.value < 1f)
            {
                progressbarSlider.value = Car.transform.position.x / maxDistance;   
            }
            for (int i = 0; i < AiCar.Length; i++)
            {
                if (Aiprogressbar != null)
                {
                    Aiprogressbar[i].value = AiCar[i].transform.position.x / maxDistance;
                }
            }
        }


    }

    private IEnumerator FindPlayerCar()
    {
       
        
        yield return new WaitForSeconds(2f);  
        Car = GameObject.FindGameObjectWithTag("Player");
        AiCar= GameObject.FindGameObjectsWithTag("Enemy");
        foreach(GameObject child in AiCar)
        {
            // The AI bar array becomes every Slider in the scene, paired by index with the AI cars
            // found above.
            Aiprogressbar=FindObjectsOfType<Slider>();
        }
    }
}
