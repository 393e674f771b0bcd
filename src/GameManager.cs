using UnityEngine;

/// <summary>
/// The race scene's manager; Countdown asks it to pause.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    [SerializeField] private GameObject pauseCanvas;

    private void Awake()
    {
        instance = this;
    }

    public void PauseGame()
    {
        pauseCanvas.SetActive(true);
    }
}
