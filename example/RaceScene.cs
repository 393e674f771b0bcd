/*
 * Builds the race scene in code for the headless engine, sets up the player's session, and stands
 * in for the physics that drives the finish line. Register only hands the engine a builder, so
 * Build runs at each load of the scene and rebuilds everything from the same parameters. Build
 * creates roots inactive, sets their fields, then activates them together, as a scene load does.
 * StartSession has to run before the scene loads, since the race reads the session objects it
 * creates. The crossed set makes each car trigger the finish once per build.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The race scene's objects, built in code as the engine's scene file holds them, the Resources
/// prefab that the race loads (UI/RaceOverCanvas), the player's session that a race needs, and
/// the finish-line trigger that the engine's physics would send. The start and the tests use it.
/// </summary>
public static class RaceScene
{
    public const string Name = "DayCity";
    public const string UserId = "u1001";
    public const string ProgressId = "p1001";
    public const string Token = "tok-racer-1001";
    public const string Wallet = "0xA11CE0000000000000000000000000000000001";
    /// <summary>
    /// Lane heights by lane number: the player starts in lane 1 (y = -1), and rival i spawns in
    /// lane i.
    /// </summary>
    public static readonly float[] Lanes = { -3f, -1f, 1f, 3f };
    public static readonly string[] Rivals = { "Blaze", "Viper", "Nitro", "Dusty" };
    /// <summary>
    /// Paired with Rivals by index, so Blaze tops out at 26 and Dusty at 14, all slower than the
    /// player's default 30.
    /// </summary>
    public static readonly float[] RivalSpeeds = { 26f, 22f, 18f, 14f };

    /// <summary>
    /// Roots made by Root during Build, activated together once the whole scene exists.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// Colliders already sent to the finish line; HashSet.Add returns false for a repeat, so a car
    /// triggers at most once.
    /// </summary>
    static readonly HashSet<Collider2D> crossed = new HashSet<Collider2D>();

    public static Countdown Countdown { get; private set; }
    public static PlayerCar Player { get; private set; }
    public static FinishLine Finish { get; private set; }
    public static TMP_Text TimerText { get; private set; }
    public static GameObject CountDownImage { get; private set; }
    public static CarInputUp Up { get; private set; }
    public static CarInputDown Down { get; private set; }
    public static Camera Camera { get; private set; }
    public static PauseMenu Pause { get; private set; }
    public static ProgressBar Progress { get; private set; }

    /// <summary>
    /// Registers the race scene (its finish line at finishX, the player's top speed, a boss
    /// level when boss) and the prefab Resources "UI/RaceOverCanvas".
    /// </summary>
    public static void Register(float finishX = 60f, float playerSpeed = 30f, bool boss = false)
    {
        // The lambda captures the arguments, so each load of the scene rebuilds it with the same
        // finish, speed and boss settings.
        Engine.RegisterScene(Name, () => Build(finishX, playerSpeed, boss));
        Engine.RegisterResource("UI/RaceOverCanvas", RaceOverCanvas());
    }

    /// <summary>
    /// The session the home screen leaves for a race: the keys a log-in saves, which the seeded
    /// player's GameDataManager restores with the home screen's SpawnManager; New_LevelManager and
    /// the AudioManager.
    /// </summary>
    public static void StartSession(LinkContainer link, int level = 1)
    {
        New_LevelManager levels = new GameObject("New_LevelManager").AddComponent<New_LevelManager>();
        levels.levelToLoad = level;
        SaveSession();
        new GameObject("SpawnManager").AddComponent<SpawnManager>();
        GameObject data = new GameObject("GameDataManager");
        // The object stays inactive while its component is added, so Link is set before the
        // component's Awake runs on activation.
        data.SetActive(false);
        data.AddComponent<GameDataManager>().Link = link;
        data.SetActive(true);
        new GameObject("AudioManager").AddComponent<AudioManager>();
    }

    /// <summary>
    /// Saves the seeded player's session to the PlayerPrefs file under the keys a log-in saves, as
    /// a first launch leaves it.
    /// </summary>
    public static void SaveSession(string token = Token, string userId = UserId)
    {
        PlayerPrefs.SetInt("Loaded", 1);
        PlayerPrefs.SetString("Token", token);
        PlayerPrefs.SetString("UserName", "Racer");
        PlayerPrefs.SetString("UserId", userId);
        PlayerPrefs.SetString("WalletAddress", Wallet);
        PlayerPrefs.SetString("UserProgressId", ProgressId);
        // Writes the keys to the PlayerPrefs file, so a later read finds them.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// What the engine's physics sends: OnTriggerEnter2D on the finish line for each car whose
    /// collider has reached the line's x.
    /// </summary>
    public static void SendFinishTriggers()
    {
        // No scene has been built yet, so there is no line to trigger.
        if (Finish == null) return;
        foreach (string tag in new[] { "Player", "Enemy" })
            foreach (GameObject car in GameObject.FindGameObjectsWithTag(tag))
            {
                Collider2D collider = car.GetComponent<Collider2D>();
                // The && order means a car is recorded in crossed only once it is enabled and at
                // or past the line; with the line at 60, a car at x 60.2 triggers and one at 59.9
                // waits for a later frame.
                if (collider.enabled && car.transform.position.x >= Finish.transform.position.x && crossed.Add(collider))
                    Finish.SendMessage("OnTriggerEnter2D", collider);
            }
    }

    static void Build(float finishX, float playerSpeed, bool boss)
    {
        // Cleared at each build so a reload neither reactivates old roots nor skips cars whose
        // colliders crossed in the last race.
        roots.Clear();
        crossed.Clear();
        // Created first but given its components last, once the pause canvas, timer and countdown
        // image they refer to exist.
        GameObject gameManager = Root("GameManager", "GameManager", 0f, 0f);

        GameObject lane = Root("Lane", "Lane", 0f, 0f);
        Lane lanes = lane.AddComponent<Lane>();
        for (int i = 0; i < Lanes.Length; i++)
        {
            GameObject position = Engine.Child(lane, "Lane " + i);
            position.transform.position = new Vector3(0f, Lanes[i]);
            lanes.laneposition.Add(position.transform);
        }

        GameObject player = Root("PlayerCar", "Player", 0f, Lanes[1]);
        CarStats stats = player.AddComponent<CarStats>();
        stats.maxHealth = 100f;
        stats.topSpeed = playerSpeed;
        stats.accleration = 20f;
        stats.handling = 4f;
        player.AddComponent<AudioSource>();
        player.AddComponent<BoxCollider2D>().size = new Vector2(2f, 1f);
        Player = player.AddComponent<PlayerCar>();

        for (int i = 0; i < Rivals.Length; i++)
        {
            // Spawners stay untagged, so only the cars they spawn are found as Enemy by the HUD
            // and the finish triggers.
            AISpawner spawner = Root("AISpawner " + i, "Untagged", 0f, Lanes[i]).AddComponent<AISpawner>();
            spawner.AiName = Rivals[i];
            spawner.AICar = RivalCar(RivalSpeeds[i]);
        }

        GameObject hud = Root("TopDashboard", "Dashboard", 0f, 0f);
        hud.AddComponent<Hud>();
        TimerText = Text(hud, "Timer", "00:00");
        foreach (string rival in Rivals)
        {
            Engine.Child(hud, rival + " Progress").AddComponent<Slider>();
        }
        GameObject bar = Engine.Child(hud, "Player Progress");
        bar.AddComponent<Slider>();
        // Fill starts at zero so the bar begins empty.
        Engine.Child(bar, "Fill").AddComponent<Image>().fillAmount = 0f;
        Progress = bar.AddComponent<ProgressBar>();

        GameObject camera = Root("Main Camera", "MainCamera", 5f, 0f);
        // The camera stands 5 units ahead of the player, and z -10 puts it in front of the 2D
        // scene.
        camera.transform.position = new Vector3(5f, 0f, -10f);
        Camera = camera.AddComponent<Camera>();
        Add<CameraFollow>(camera, ("offset", 5f), ("minoffset", -1f), ("maxoffset", 1f));
        camera.AddComponent<CameraShake>().mainCamera = Camera;
        camera.AddComponent<AudioListener>();

        Root("DmgVFX", "DmgVFX", 0f, 0f);

        GameObject finish = Root("FinishLine", "Untagged", finishX, 0f);
        // One unit wide and ten tall, covering every lane from y -3 to 3.
        finish.AddComponent<BoxCollider2D>().size = new Vector2(1f, 10f);
        finish.AddComponent<AudioSource>();
        Finish = finish.AddComponent<FinishLine>();

        GameObject gameplay = Root("GameplayUI", "Untagged", 0f, 0f);
        GameObject up = Engine.Child(gameplay, "CarInputUp");
        up.AddComponent<Animator>();
        Up = up.AddComponent<CarInputUp>();
        GameObject down = Engine.Child(gameplay, "CarInputDown");
        down.AddComponent<Animator>();
        Down = down.AddComponent<CarInputDown>();

        GameObject countdownCanvas = Root("CountdownCanvas", "Untagged", 0f, 0f);
        CountDownImage = Engine.Child(countdownCanvas, "CountDownImage");
        // Hidden until the countdown shows it.
        CountDownImage.SetActive(false);
        TMP_Text countDownText = Text(CountDownImage, "CountDownText", "");

        GameObject banner = Root("LevelNumberCanvas", "Untagged", 0f, 0f);
        Add<LevelNumberDisplay>(banner, ("TMP_LevelNumber", Text(banner, "LevelNumber", "")), ("Canvas", banner));

        GameObject pause = Root("PauseCanvas", "Untagged", 0f, 0f);
        Button sound = Engine.Child(pause, "Sound").AddComponent<Button>();
        Pause = Add<PauseMenu>(pause,
            ("resumeBtn", Engine.Child(pause, "Resume").AddComponent<Button>()), ("menuBtn", Engine.Child(pause, "Home").AddComponent<Button>()),
            ("replayBtn", Engine.Child(pause, "Replay").AddComponent<Button>()), ("pausePanelCanvas", pause), ("topDashboard", hud),
            ("Tick1", Hidden(pause, "Tick1")), ("Tick2", Hidden(pause, "Tick2")), ("Tick3", Hidden(pause, "Tick3")),
            ("Txt_Obj1", Text(pause, "Objective1", "")), ("Txt_Obj2", Text(pause, "Objective2", "")), ("Txt_Obj3", Text(pause, "Objective3", "")));
        sound.onClick.AddListener(Pause.SoundManagement);
        // Taken out of roots so it stays inactive when the others are activated;
        // GameManager.PauseGame is what shows it.
        roots.Remove(pause);

        Add<GameManager>(gameManager, ("pauseCanvas", pause));
        Countdown = Add<Countdown>(gameManager, ("countDownImage", CountDownImage), ("_countDownText", countDownText),
            ("gameplayUI", gameplay), ("timerText", TimerText), ("countDownClip", new AudioClip("CountDown")), ("backgroundAudio", new AudioClip("RaceMusic")));
        gameManager.AddComponent<RankManager>();
        gameManager.AddComponent<AudioSource>();

        if (boss)
        {
            // The boss marker sits at the finish line in lane 2, which switches Countdown and
            // FinishLine to their boss behaviour.
            Root("CityBoss", "Untagged", finishX, Lanes[2]).AddComponent<CityBossAI>();
        }
        // Roots activate in the order they were created.
        foreach (GameObject root in roots)
        {
            root.SetActive(true);
        }
    }

    static GameObject RivalCar(float maxSpeed)
    {
        return Engine.Prefab("RivalCar", car =>
        {
            car.tag = "Enemy";
            car.AddComponent<BoxCollider2D>().size = new Vector2(2f, 1f);
            AICar ai = car.AddComponent<AICar>();
            ai.maxSpeed = maxSpeed;
            ai.acceleration = 20f;
            // The car stays disabled until Countdown enables it, so rivals stay parked through the
            // countdown.
            ai.enabled = false;
        });
    }

    static GameObject RaceOverCanvas()
    {
        return Engine.Prefab("RaceOverCanvas", canvas =>
        {
            // One time label per rival, in the same order as Rivals.
            TMP_Text[] aiTimes = new TMP_Text[Rivals.Length];
            for (int i = 0; i < aiTimes.Length; i++)
            {
                aiTimes[i] = Text(canvas, "AITime" + i, "");
            }
            GameObject win = Hidden(canvas, "WinPanel");
            GameObject lose = Hidden(canvas, "LoosePanel");
            Add<RaceOverCanvasScript>(canvas, ("playerTimeText", Text(canvas, "PlayerTime", "")), ("aiTimeTexts", aiTimes),
                ("winPanel", win), ("loosePanel", lose), ("winRankText", Text(win, "Rank", "")), ("looseRankText", Text(lose, "Rank", "")),
                ("stars", new[] { Hidden(canvas, "Star1"), Hidden(canvas, "Star2"), Hidden(canvas, "Star3") }));
        });
    }

    /// <summary>
    /// A scene root, kept inactive until the whole scene is built, as a scene load activates its
    /// objects after setting their fields.
    /// </summary>
    static GameObject Root(string name, string tag, float x, float y)
    {
        // Deactivated before it is positioned or given components, so no Awake runs until Build
        // activates it.
        GameObject go = new GameObject(name) { tag = tag };
        go.SetActive(false);
        go.transform.position = new Vector3(x, y);
        roots.Add(go);
        return go;
    }

    static GameObject Hidden(GameObject parent, string name)
    {
        GameObject go = Engine.Child(parent, name);
        go.SetActive(false);
        return go;
    }

    static TMP_Text Text(GameObject parent, string name, string text)
    {
        TMP_Text label = Engine.Child(parent, name).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Sets fields by name through Engine.Set right after AddComponent, so on an inactive root they
    /// are in place before the component wakes.
    /// </summary>
    static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        T component = go.AddComponent<T>();
        foreach (var (field, value) in fields)
        {
            Engine.Set(component, field, value);
        }
        return component;
    }
}
