/*
 * Runs the in-game pause panel. Its buttons resume play, return to the home scene or restart the
 * level, and it lists the current level's three objectives with ticks for completed ones. Button
 * listeners are added in Start and removed in OnDestroy. The Home handler is subscribed to the
 * level manager's Home event in OnEnable and removed in OnDisable, so it reacts only while this
 * component is enabled. The menu and replay buttons change no scene themselves; they call the
 * level manager's Event_Home and Event_Restart. Muting works through the global
 * AudioListener.volume.
 */
using System.Linq;
using System.Security.Cryptography;
using Tayx.Graphy;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
    [SerializeField] private Button resumeBtn;
    [SerializeField] private Button menuBtn;
    [SerializeField] private Button replayBtn;
    [SerializeField] private GameObject pausePanelCanvas;
    [SerializeField] private GameObject topDashboard;
    [SerializeField] private GameObject wipeEffect;
    [SerializeField] private LevelDisplay CurrentLevelData;
    
    [SerializeField] private GameObject Tick1;
    [SerializeField] private GameObject Tick2;
    [SerializeField] private GameObject Tick3;
    
    [SerializeField] private TextMeshProUGUI Txt_Obj1;
    [SerializeField] private TextMeshProUGUI Txt_Obj2;
    [SerializeField] private TextMeshProUGUI Txt_Obj3;

    /// <summary>
    /// Both are looked up again on every resume, so they point at objects in the current scene.
    /// </summary>
    private GameManager gameManager;
    private PlayerCar playerCar;
    public Image img_SoundOn;
    /// <summary>
    /// SoundManagement keeps sound and isAudioMute opposite to each other. Both start in the
    /// sound-on state.
    /// </summary>
    private bool sound = true;
    private bool isAudioMute;

    private void Start()
    {
        if (resumeBtn != null)
        {
            resumeBtn.onClick.AddListener(ResumeGame);
        }
        
        if (menuBtn != null)
        {
            menuBtn.onClick.AddListener(LoadMainMenuScene);
        }
        
        if (replayBtn != null)
        {
            replayBtn.onClick.AddListener(ReplayGame);
        }
    }

    private void OnEnable()
    {
       // Objectives are refreshed each time the panel is shown, so the ticks reflect progress made
       // since it was last open.
       UpdateUi();

        // Added on every enable, as OnDisable removes it.
        if (New_LevelManager.Instance != null)
        {
            New_LevelManager.Instance.Home += Home;
        }
        else
        {
            Debug.Log("New_LevelManager.Instance Is Null At :" + this.gameObject.name);
        }
    }

    void UpdateUi()
    {
        // Needs New_LevelManager.Instance and a CurrentLevelData with at least three objectives.
        // Indexes 0, 1 and 2 map to the three ticks and texts.
        CurrentLevelData = New_LevelManager.Instance.CurrentLevelData;
        if (CurrentLevelData.objective[0].completed)
        {
            // Ticks are only switched on here, never off, so a tick stays visible once it is set.
            Tick1.SetActive(true);
        }
        if (CurrentLevelData.objective[1].completed)
        {
            Tick2.SetActive(true);
        }
        if (CurrentLevelData.objective[2].completed)
        {
            Tick3.SetActive(true);
        }
        
        Txt_Obj1.text = CurrentLevelData.objective[0].objectiveString;
        Txt_Obj2.text = CurrentLevelData.objective[1].objectiveString;
        Txt_Obj3.text = CurrentLevelData.objective[2].objectiveString;        
    }

    private void OnDisable()
    {
        if (New_LevelManager.Instance != null)
        {
            New_LevelManager.Instance.Home -= Home;
        }
        else
        {
            Debug.Log("New_LevelManager.Instance Is Null At :" + gameObject.name);
        }
        
    }

    /// <summary>
    /// Loads a panel prefab from Resources folder with the given name.
    /// </summary>

    private GameObject LoadPanel(string panelName)
    {
        // The name gets the prefix "UI/", so "Settings" loads Resources/UI/Settings. A missing
        // prefab is logged and null is returned.
        GameObject panel = Resources.Load<GameObject>("UI/" + panelName);

        if (panel == null)
        {
            Debug.LogError("Failed to load panel: " + panelName);
        }

        return panel;
    }


    private void OnDestroy()
    {
        
        if (resumeBtn != null)
        {
            resumeBtn.onClick.RemoveListener(ResumeGame);
        }
        
        if (menuBtn != null)
        {
            menuBtn.onClick.RemoveListener(LoadMainMenuScene);
        }
        
        if (replayBtn != null)
        {
            replayBtn.onClick.RemoveListener(ReplayGame);
        }
    }
    
    /// Handles sound management based on the current state.
    public void SoundManagement()
    {
        // Toggle sound on/off

        if (AudioListener.volume > 0)
        {
            // AudioListener.volume is global, so this mutes all audio. Any volume above 0, such as
            // 0.5, counts as on and drops to 0, and unmuting always restores full volume 1.
            AudioListener.volume = 0f;
            sound = false;
            isAudioMute = true;
        }
        else
        {
            AudioListener.volume = 1f;
            sound = true;
            isAudioMute = false;
        }
    }


    /// Resumes the game after being paused.
    private void ResumeGame()
    {
        // Restores normal game speed so that time-scaled movement and timers run again.
        Time.timeScale = 1f;

        // Enable audio listener after resuming

        FindObjectOfType<Camera>().GetComponent<AudioListener>().enabled = true; 
        // Both are found fresh because PlayAudioSources plays their AudioSources, so each object
        // must exist and carry an AudioSource.
        gameManager = FindObjectOfType<GameManager>();
        playerCar = FindObjectOfType<PlayerCar>();


        if (isAudioMute == true || sound == true)
        {
            PlayAudioSources();
        }


        pausePanelCanvas.SetActive(false);

        // The top dashboard is optional and is restored only when assigned.
        if (topDashboard != null)
            topDashboard.SetActive(true);
    }

    /// Plays the game manager and player car audio sources.
    private void PlayAudioSources()
    {
        gameManager.GetComponent<AudioSource>().Play();
        playerCar.GetComponent<AudioSource>().Play();
    }


    /// Loads the main menu scene.
    private void LoadMainMenuScene()
    {
      
        if (New_LevelManager.Instance != null)
        {
            // The scene change itself is left to the level manager. Home below runs only when its
            // Home event is raised.
            New_LevelManager.Instance.Event_Home();
        }
        else
        {
            Debug.Log("New_LevelManager.Instance Is Null At :" + this.gameObject.name);
        }
    }

    private void Home()
    {
        if (pausePanelCanvas != null)
        {
            pausePanelCanvas.SetActive(false);
        }
        // The scene must be in the build under the name "Home".
        SceneManager.LoadSceneAsync("Home");
    }

    /// Restarts the current game scene.
    private void ReplayGame()
    {
        

        if (New_LevelManager.Instance != null)
        {
            // Restart handling is left entirely to the level manager.
            New_LevelManager.Instance.Event_Restart();
        }
        else
        {
            Debug.Log("New_LevelManager.Instance Is Null At :" + this.gameObject.name);
        }
        
    }

    public void FuelDeduct()
    {
        // Fuel deduction is delegated to GameDataManager.
        GameDataManager.instance.DeductFuel();
    }
}
