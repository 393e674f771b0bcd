/*
 * Runs the start of a race and its timers. Update waits until New_LevelManager reports loaded,
 * then starts CountdownCoroutine once. That coroutine shows the countdown, finds the cars and the
 * player, registers rankings, and sets isCountDownComplete. From then on, Update drives the player
 * car every frame and enables the AI cars once. It also advances a timer: a 240 s countdown when a
 * CityBossAI exists, otherwise elapsed race time in passedTime. Finally it re-ranks each car by
 * its place in Hud.sortedCars. FinishLine reads and freezes the timer through EndTime and
 * StopTimer.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine.SceneManagement;

public class Countdown : MonoBehaviour
{
    [Header("UI")]
    [SerializeField] private GameObject countDownImage;
    [SerializeField] private TextMeshProUGUI _countDownText;
    [SerializeField] private GameObject gameplayUI;
    [SerializeField] GameObject TopDashboard;
    [SerializeField] TMP_Text timerText;

    [Header("Audio Clips")]
    [SerializeField] private AudioClip countDownClip;
    [SerializeField] private AudioClip backgroundAudio;
    [SerializeField] private AudioManager audioManagerScript;

    [Header("Gameplay Objects")]
    [SerializeField] private PlayerCar playerCar;
    [SerializeField] private GameObject[] aICar;
    [Header("Other Variables")]

    [SerializeField] private FreeParallax freeParallax;
    [SerializeField] private GameObject playerMovement;
    [SerializeField] private float passedTime = 0f;
    private AudioSource audioSource;
    private bool isTimerRunning = false;
    private bool aicarenabled = false;
    public bool isCountDownComplete;
    Hud Hud;
    public bool PlayerSound;
    bool singletime = true;
    bool isTimerDisplay = true;
    /// <summary>
    /// Boss mode counts down from 240 s, shown as 04:00. Normal races count passedTime up from its
    /// starting value.
    /// </summary>
    float TotalBossTime = 240f;
    bool SingleTimeTimer = true;
    CityBossAI BossAI;
    float CurrentBossTimer;
    public void StopTimer()
    {
        isTimerRunning = false;

    }
    void Start()
    {

        if (playerCar == null)
        {
            playerCar = FindObjectOfType<PlayerCar>();
        }
        BossAI = FindObjectOfType<CityBossAI>();
        CurrentBossTimer = TotalBossTime;
        audioManagerScript = FindObjectOfType<AudioManager>();

        if (TopDashboard == null)
        {
            TopDashboard = GameObject.FindGameObjectWithTag("Dashboard");
        }
        if (TopDashboard != null)
            TopDashboard.SetActive(false);
        gameplayUI.SetActive(false);

        // getting reference to loading screen from unity scene to destroy it after loading scene
        GameObject LoadingScreen = GameObject.FindGameObjectWithTag("PlaySceneLoadingScreen");
        if (LoadingScreen != null)
        {
            LoadingScreen.SetActive(false);
        }
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Time.timeScale = 0f;
            FindObjectOfType<Camera>().GetComponent<AudioListener>().enabled = false;
            GameManager.instance.PauseGame();
        }
        if (New_LevelManager.Instance != null && !New_LevelManager.Instance.isloaded)
        {
            return;
        }
        if (singletime)
        {
            // With no level manager this returns every frame, because singletime stays true, so
            // the countdown never begins.
            if (New_LevelManager.Instance == null) { return; }
            if (New_LevelManager.Instance.isloaded)
            {
                StartCoroutine(CountdownCoroutine());
                singletime = false;
                if (TopDashboard != null)
                    TopDashboard.SetActive(true);
            }
        }
        if (Hud == null)
        {
            Hud = FindObjectOfType<Hud>();
        }
        if (BossAI == null)
        {
            BossAI = FindObjectOfType<CityBossAI>();
        }


        if (isCountDownComplete)
        {
            if (BossAI != null)
            {


                // In boss mode StartTimer runs only once. After StopTimer clears isTimerRunning,
                // the countdown stops decreasing.
                if (SingleTimeTimer)
                {
                    StartTimer();
                    SingleTimeTimer = false;
                }
                if (isTimerRunning)
                {

                    // For example, 125.7 s left gives 2 minutes and 5 seconds, shown as 02:05.
                    CurrentBossTimer -= Time.deltaTime;
                    // Convert to minutes and seconds
                    int minutes = Mathf.FloorToInt(CurrentBossTimer / 60);
                    int seconds = Mathf.FloorToInt(CurrentBossTimer % 60);

                    // Display the timer in MM:SS format
                    if (isTimerDisplay)
                        timerText.text = string.Format("{0:00}:{1:00}", minutes, seconds);


                }
            }
            else
            {
                // In this branch passedTime grows every frame whatever isTimerRunning is.
                // isTimerRunning and isTimerDisplay only control the on-screen text.
                passedTime += Time.deltaTime;
                StartTimer();
                if (isTimerRunning)
                {

                    // Convert to minutes and seconds
                    int minutes = Mathf.FloorToInt(passedTime / 60);
                    int seconds = Mathf.FloorToInt(passedTime % 60);

                    // Display the timer in MM:SS format
                    if (isTimerDisplay)
                        timerText.text = string.Format("{0:00}:{1:00}", minutes, seconds);
                }
            }
            if (playerMovement != null)
            {
                // AutoCarMovement is called every frame from here, so the player car only moves
                // once the countdown has finished.
                playerMovement.GetComponent<PlayerCar>().AutoCarMovement();
                PlayerSound = true;
                // The AI cars found by the coroutine are enabled once. The flag set after the loop
                // makes later frames skip it.
                if (!aicarenabled)
                {
                    for (int i = 0; i < aICar.Length; i++)
                    {
                        if (aICar[i] != null)
                        {
                            aICar[i].GetComponent<AICar>().enabled = true;
                        }
                    }
                }
                aicarenabled = true;
            }
            if (Hud == null)
            {
                return;
            }

            if (RankManager.instance == null)
                return;
                foreach (Ranking ranking in RankManager.instance.ranking.ToArray())
            {
                // Cars still racing take the shared elapsed time as their race time. Finished cars
                // keep the time they had when they crossed.
                if (ranking.PassedFinishline == false)
                {
                    ranking.raceTime = passedTime;
                }

                if (ranking.isplayer && ranking.PassedFinishline)
                {
                    // Sorts the ranking array in place; the loop runs over a copy, so no entry is
                    // skipped or met twice.
                    System.Array.Sort(RankManager.instance.ranking, (r1, r2) => r1.rank.CompareTo(r2.rank));

                }
                // Rank is the index of the car's name in the Hud's sorted list, so rank 0 is the
                // first entry. A name not found there keeps its old rank.
                for (int i = 0; i < Hud.sortedCars.Length; i++)
                {
                    if (Hud.sortedCars[i].name == ranking.name)
                    {
                        ranking.rank = i;
                    }
                }
            }
        }

    }
    /// <summary>
    /// Clearing isloaded means the next Countdown will wait for the manager to report loaded again.
    /// </summary>
    private void OnDestroy()
    {
        if (New_LevelManager.Instance != null)
        {
            New_LevelManager.Instance.isloaded = false;
        }
        else
        {
            Debug.Log("New Level Manager is null");
        }

    }
    public float GetBossTimer() => CurrentBossTimer;
    /// <summary>
    /// Timing: a 4 s delay, then the countdown image and clip for 3 s. The cars and player are
    /// found next, and racing starts 1 s later, about 8 s after the coroutine begins.
    /// </summary>
    IEnumerator CountdownCoroutine()
    {
        yield return new WaitForSeconds(4f);
        audioSource = GetComponent<AudioSource>();
        countDownImage.SetActive(true);
        audioSource.clip = countDownClip;
        audioSource.Play();

        yield return new WaitForSeconds(3f);
        audioManagerScript.AudioManagerFinder();

        // The lookup by tag only sees AI cars that exist at this point. A RankManager on the same
        // object is given the same array.
        aICar = GameObject.FindGameObjectsWithTag("Enemy");
        if (GetComponent<RankManager>())
        {
            GetComponent<RankManager>().Aicars = aICar;
        }
        playerMovement = GameObject.FindGameObjectWithTag("Player");
        yield return new WaitForSeconds(1f);
        playerMovement.GetComponent<PlayerCar>().CarAudio();

        countDownImage.SetActive(false);
        _countDownText.gameObject.SetActive(false);
        audioSource.clip = backgroundAudio;
        audioSource.volume = 0.25f;
        audioSource.Play();
        // Setting this flag hands control to Update, which from the next frame moves the player
        // and runs the timers.
        isCountDownComplete = true;
        RankmanagerInit();

        gameplayUI.SetActive(true);
        if (freeParallax != null)
        {
            freeParallax.enabled = true;
        }    

    }
    void StartTimer()
    {
        isTimerRunning = true;
    }

    /// <summary>
    /// Returns passedTime. In boss mode passedTime is never advanced, so it returns its starting
    /// value. Passing false freezes the on-screen text while the value itself keeps counting.
    /// </summary>
    public float EndTime(bool Display)
    {
        if (!Display)
        {
            isTimerDisplay = false;
        }
        return passedTime;
    }
    public float GetCurrentTime()
    {
        return passedTime;
    }
    /// <summary>
    /// Each AI car is added with its array index as its starting rank, and the player is added as
    /// "You" with rank 3. With no AI cars nothing is added, not even the player.
    /// </summary>
    void RankmanagerInit()
    {
        if (aICar.Length != 0)
        {
            for (int i = 0; i < aICar.Length; i++)
            {
                RankManager.instance.AddRanking(aICar[i].GetComponent<AICar>().AiProfileName, i, false, 0f);
            }
            RankManager.instance.AddRanking("You", 3, false, 0f);
        }

    }
}
