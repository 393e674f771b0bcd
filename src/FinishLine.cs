/*
 * Ends a race when cars cross this trigger. Three seconds after Start it finds the player, the
 * enemies and the Hud. When the player crosses, it marks the "You" ranking as finished, freezes
 * the Countdown timer, and runs RaceFinished. RaceFinished stops the camera and car, shows a
 * race-over panel with the player's time and estimated AI times, then shows a win or loss screen
 * based on RankManager's playerRank. Outside time attack mode, enemy crossings mark their ranking
 * and their AICar as finished.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



public class FinishLine : MonoBehaviour
{
     [SerializeField] List<Carsinrace> carsinrace = new List<Carsinrace>();
    [SerializeField] private GameObject playerCar;
    [SerializeField] private GameObject[] enemyCar;
    [SerializeField] private GameObject raceOverPanel;
   [SerializeField] private GameObject topDashboard;
    private RankManager rankManager;
    private GameObject dmgvfx;
    bool singletime = true;
    bool aitimecalculated = false;
    New_LevelManager new_LevelManager;
    RaceOverCanvasScript raceOverCanvasScript;

    AudioSource audioSource;
    GameObject gameManager;
    int Rank = 0;
    Countdown countdown;
    Camera mainCamera;
    float playerFinishTime;
    [SerializeField]private Hud hud;
    [SerializeField] bool timeAttackMode;
    bool playerCrossed = false;
    void Start()
    {

        StartCoroutine(FindGameObjects());
        audioSource = GetComponent<AudioSource>();
        // raceOverPanel holds the prefab asset until CalculateAndDisplayResults replaces it with
        // the spawned instance. Win and Loose then read the script on that instance.
        raceOverPanel = LoadPanel("RaceOverCanvas");
        mainCamera = FindObjectOfType<Camera>();
        gameManager = GameObject.FindGameObjectWithTag("GameManager");
        // This requires an object tagged GameManager that carries a Countdown.
        countdown = gameManager.GetComponent<Countdown>();
        dmgvfx = GameObject.FindGameObjectWithTag("DmgVFX");


    }
    GameObject LoadPanel(string panelName)
    {
        // Load the prefab from Resources/UI
        GameObject panelPrefab = Resources.Load<GameObject>("UI/" + panelName);
        if (panelPrefab == null)
        {
            Debug.LogError("Failed to load panel: " + panelName);
        }

        return panelPrefab;
    }
    IEnumerator FindGameObjects()
    {
        // The tag searches run 3 s after Start, so they only see cars that exist by then.
        yield return new WaitForSeconds(3f);
        playerCar = GameObject.FindGameObjectWithTag("Player");
        enemyCar = GameObject.FindGameObjectsWithTag("Enemy");
        hud = FindObjectOfType<Hud>();
         carsinrace = hud.GetSortedCarArray().ToList();

    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (topDashboard == null)
        {
            topDashboard = FindObjectOfType<Hud>().gameObject;
        }
        if (collision.CompareTag("Player"))
        {
            // DataCollector runs on every player entry, including repeated ones, because it comes
            // before the singletime guard.
            New_LevelManager.Instance.DataCollector();
            if (!singletime)
            {
                return;
            }
            playerCrossed = true;

            singletime = false;
            audioSource.Play();
            // "You" matches the player entry that Countdown adds to the rankings.
            StopTimerOfCar("You");
            StartCoroutine(RaceFinished());
            collision.enabled = false;
            // EndTime(false) freezes the timer text and returns the elapsed race time shown on the
            // results panel.
            playerFinishTime = countdown.EndTime(false);
            countdown.StopTimer();
        }
        // In time attack mode, enemy crossings are ignored.
        if (!timeAttackMode)
        if (collision.CompareTag("Enemy"))
        {
            // The enemy needs an AICar on the collider's GameObject. Its ranking is found by
            // AiProfileName, and its collider is disabled so it counts only once.
            AICar aiCar = collision.GetComponent<AICar>();
            StopTimerOfCar(aiCar.AiProfileName);
            aiCar.passedFinishline = true;
            collision.enabled = false;
        }
    }

    /// <summary>
    /// Adds each AI car that has not yet passed the line as a new ranking. Ranks start at the
    /// current Rank and go up by one, in FindObjectsOfType order. The flag makes later calls do
    /// nothing.
    /// </summary>
    void AiTimeCalculator()
    {
        if (!aitimecalculated)
        {
            AICar[] allAICars = FindObjectsOfType<AICar>();
            List<AICar> notPassedFinishlineAI = new List<AICar>();

            foreach (var aiCar in allAICars)
            {
                if (!aiCar.passedFinishline)
                {
                    notPassedFinishlineAI.Add(aiCar);
                }
            }
            if (notPassedFinishlineAI.Count > 0)
            {
                foreach (var aiCar in notPassedFinishlineAI)
                {
                    RankManager.instance.AddRanking(aiCar.AiProfileName, Rank, false, 0f);
                    Rank++;
                }
                Debug.Log(notPassedFinishlineAI.Count);
            }
            aitimecalculated = true;
        }
    }
    /// <summary>
    /// Returns true when no ranking has this name, and false at the first match.
    /// </summary>
    private bool CarCheaker(string name)
    {
        foreach (Ranking car in RankManager.instance.ranking)
        {
            if (car.name == name)
            {

                return false;
            }
        }
        return true;
    }
    void CalculateAndDisplayResults(float playerFinishTime)
    {
        // Estimated time is distance to this line divided by maxSpeed. For example, 50 units at
        // maxSpeed 10 gives 5 s. The distance ignores which side of the line the car is on.
        Dictionary<GameObject, float> aiFinishTimes = new Dictionary<GameObject, float>();

        foreach (GameObject enemy in enemyCar)
        {
            AICar aiCar = enemy.GetComponent<AICar>();
            float distance = Vector3.Distance(aiCar.transform.position, transform.position);
            float estimatedTime = distance / aiCar.maxSpeed;
            aiFinishTimes[enemy] = estimatedTime;
        }


        // Only the first call spawns the panel. The stored script reference prevents a second
        // spawn.
        if (raceOverCanvasScript == null)
        {
            raceOverPanel = Instantiate(raceOverPanel);
            raceOverCanvasScript = raceOverPanel.GetComponent<RaceOverCanvasScript>();
        }
        raceOverCanvasScript.SetPlayerTime(playerFinishTime);
        foreach (KeyValuePair<GameObject, float> entry in aiFinishTimes)
        {
            raceOverCanvasScript.SetAITime(entry.Key, entry.Value);
        }

    }

    IEnumerator RaceFinished()
    {

        // Timing: after 0.2 s the camera stops following and the car's audio is disabled. One
        // second later the VFX and dashboard are hidden, the car speed is zeroed and results are
        // shown. After 3 s more the outcome screen appears.
        yield return new WaitForSeconds(0.2f);
        if (RankManager.instance != null)
        {
            RankManager.instance.finishLine = false;
        }
        mainCamera.GetComponent<CameraFollow>().enabled = false;
        playerCar.GetComponent<AudioSource>().enabled = false;

            yield return new WaitForSeconds(1);
           dmgvfx.SetActive(false);
        playerCar.GetComponent<PlayerCar>().CurrentCarSpeed = 0;
topDashboard.SetActive(false);

        //code for canvas.........

        CalculateAndDisplayResults(playerFinishTime);
        yield return new WaitForSeconds(3);


        // With no RankManager, the player always gets the win screen.
        if (RankManager.instance == null)
        {
            Win();
            yield break;
        }
        rankManager = gameManager.GetComponent<RankManager>();
        // Ranks 0–2 win and 3–4 lose. Any other value shows neither screen.
        switch (rankManager.playerRank)
        {
            case 0:
                Win();
                break;
            case 1:
                Win();
                break;
            case 2:
                Win();
                break;
            case 3:
                Loose();
                break;
            case 4:
                Loose();
                break;
        }
        topDashboard.SetActive(false);

    }

    /// <summary>
    /// Boss levels and time attack report rank 1 whatever the player's placing. Every call here
    /// passes 3 as the first argument.
    /// </summary>
    void Win()
    {
        RaceOverCanvasScript script = raceOverPanel.GetComponent<RaceOverCanvasScript>();
        var bosses = FindObjectOfType<CityBossAI>();
        if (bosses != null)
        {
            script.Win(3, 1);
            return;
        }
        if (timeAttackMode)
        {
             script.Win(3,1);
            return;

        }
        // Pass player's rank
        if (rankManager != null)
        {
            script.Win(3, rankManager.playerRank);
        }
        else
        {
            Debug.LogWarning("RankManager not found on GameManager.");
            script.Win(3, 1);
        }
    }

    void Loose()
    {
        // Passes 1 and the player's current rank from the GameManager's RankManager.
        raceOverPanel.GetComponent<RaceOverCanvasScript>().Loose(1, gameManager.GetComponent<RankManager>().playerRank);
    }
    /// <summary>
    /// Every ranking entry with the given name is marked finished, including duplicates.
    /// </summary>
    void StopTimerOfCar(string name)
    {
        if (RankManager.instance == null)
            return;

        foreach (Ranking car in RankManager.instance.ranking)
        {
            if (car.name == name)
            {
                car.PassedFinishline = true;
            }
        }
    }
}
