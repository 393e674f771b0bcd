using UnityEngine;

/// <summary>
/// The selection screen; its tutorial prompt shows only while the tutorial was neither played nor
/// completed.
/// </summary>
public class SelectionScreenCanvas : MonoBehaviour
{
    [SerializeField] private GameObject tutorialPrompt;

    public void CheckTutorialStatus()
    {
        bool pending = PlayerPrefs.GetInt("TutorialPlayed") == 0 && PlayerPrefs.GetInt("TutorialCompleted") == 0;
        tutorialPrompt.SetActive(pending);
    }
}
