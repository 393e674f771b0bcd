using UnityEngine;

/// <summary>
/// Shows the welcome screen once the garage's cars are known.
/// </summary>
public class FreecarEnabler : MonoBehaviour
{
    [SerializeField] private GameObject welcomeScreenCanvas;

    public void EnableWelcomeScreenCanvas()
    {
        welcomeScreenCanvas.SetActive(true);
    }
}
