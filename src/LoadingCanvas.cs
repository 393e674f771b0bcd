/*
 * Shows and hides the loading screens; the one instance is reached through Instance, which the
 * latest Awake sets.
 */
using UnityEngine;

/// <summary>
/// The loading screens shown while the back end answers.
/// </summary>
public class LoadingCanvas : MonoBehaviour
{
    public static LoadingCanvas Instance;
    [SerializeField] private GameObject gearLoadingScreen;
    [SerializeField] private GameObject[] loadingScreens;

    private void Awake()
    {
        Instance = this;
    }

    public void EnableGearLoadingScreen()
    {
        gearLoadingScreen.SetActive(true);
    }

    /// <summary>
    /// Hides the gear screen and every other loading screen together.
    /// </summary>
    public void DisableAllLoadingScreens()
    {
        gearLoadingScreen.SetActive(false);
        foreach (GameObject screen in loadingScreens)
        {
            screen.SetActive(false);
        }
    }
}
