/*
 * Exercises the time-attack flow. It covers mode selection and level data in the picker, a full
 * race from countdown to the race-over panel and posted time, the wipe transitions for restart and
 * home, leaderboard ranking and reward previews, and the first-run tutorial. Each test wires
 * components through the base class helpers and activates them afterwards. It then advances engine
 * time with Engine.Run, Engine.RunUntil or Engine.Tick so that timers and delayed steps fire. The
 * leaderboard tests share the sprites and reward objects kept in fields, so assertions can compare
 * against those exact instances.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TimeAttackTests : PlayerSessionTest
{
    /// <summary>
    /// Kept as fields so the rank box assertions compare sprite identity against the exact
    /// instances handed to the leaderboard.
    /// </summary>
    readonly Sprite golden = new Sprite("Golden", Vector2.one), purple = new Sprite("Purple", Vector2.one);
    /// <summary>
    /// Filled by BuildLeaderboard so the reward tests can check each preview's active state and
    /// animator triggers directly.
    /// </summary>
    GameObject legendary, epic, common;
    GameObject[] uncommon;
    /// <summary>
    /// The race HUD timer label, read after the finish to check the time it ends on.
    /// </summary>
    TMP_Text timer;

    GetTimeAttackLevelData Picker()
    {
        // Fields are wired before SetActive(true), because activation is what runs a component's
        // startup callbacks.
        var picker = Build<GetTimeAttackLevelData>("ModeSelection", ("remainingTimeText", Text<TextMeshProUGUI>("PickerTimeLeft")));
        picker.gameObject.SetActive(true);
        return picker;
    }

    [Fact]
    public void ModeIsSavedAndALevelShowsItsTimeLeftOrThatItExpired()
    {
        GetTimeAttackLevelData picker = Picker();
        picker.SelectTimeAttackMode();
        // Time attack is stored as 1 and campaign as 0 under the SelectedGameMode key.
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedGameMode"));
        picker.SelectCampaignMode();
        Assert.Equal(0, PlayerPrefs.GetInt("SelectedGameMode"));

        picker.GetLevelData(0);
        // The short run gives the level data request time to finish before the reward and label
        // are read.
        Engine.Run(0.05f);
        // levelReward is static, so it carries the last loaded level's reward to later readers,
        // such as the race-over stats row.
        Assert.Equal((100, " 2D: 23hr: 59 mins"), (GetTimeAttackLevelData.levelReward, picker.remainingTimeText.text));
        picker.GetLevelData(1);
        Engine.Run(0.05f);
        // Level 1 is past its end, so the label reads "Event Expired" while the reward still loads
        // as 250.
        Assert.Equal((250, "Event Expired"), (GetTimeAttackLevelData.levelReward, picker.remainingTimeText.text));
    }

    void BuildRace()
    {
        timer = Text<TextMeshProUGUI>("Timer");
        GameObject hud = Build<Hud>("TopDashboard").gameObject;
        GameObject manager = Build<Countdown>("GameManager", ("countDownImage", new GameObject("CountDownImage")),
            ("_countDownText", Text<TextMeshProUGUI>("CountDownText")), ("gameplayUI", new GameObject("GameplayUI")),
            ("TopDashboard", hud), ("timerText", timer)).gameObject;
        manager.tag = "GameManager";
        manager.AddComponent<AudioSource>();
        GameObject car = Build<CarStats>("PlayerCar").gameObject;
        car.tag = "Player";
        car.AddComponent<AudioSource>();
        car.AddComponent<BoxCollider2D>();
        car.AddComponent<PlayerCar>();
        GameObject camera = Build<Camera>("Main Camera").gameObject;
        camera.tag = "MainCamera";
        camera.AddComponent<CameraFollow>();
        GameObject panel = Engine.Prefab("RaceOverPanel", p =>
        {
            // The win canvas, wipe effect and stats panel start hidden, so the test can see which
            // of them the finish turns on and when.
            GameObject Hidden(string name) { GameObject go = Engine.Child(p, name); go.SetActive(false); return go; }
            TMP_Text Label(GameObject stats, string name) => Engine.Child(stats, name).AddComponent<TextMeshProUGUI>();
            var script = p.AddComponent<TimeAttackRaceOverCanvasScript>();
            script.winCanvas = Hidden("WinCanvas");
            script.wipeEffect = Hidden("WipeEffect");
            script.statsPanel = Hidden("StatsPanel");
            // A single stats row with four labels, which the race test reads back as
            // DisplayArray[0].
            Engine.Set(script.statsPanel.AddComponent<LevelEndStatsTimeAttack>(), "DisplayArray", new[] { new LevelEndFieldClass
            {
                Name = Label(script.statsPanel, "Name"), Time = Label(script.statsPanel, "Time"),
                Xp = Label(script.statsPanel, "Xp"), Coin = Label(script.statsPanel, "Coin"),
            } });
        });
        GameObject finishLine = Build<TimeAttackFinishLine>("FinishLine", ("raceOverPanelPrefab", panel)).gameObject;
        // Everything is activated in one step only after all cross references are set.
        foreach (GameObject go in new[] { hud, manager, car, camera, finishLine }) go.SetActive(true);
    }

    [Fact]
    public void CrossingTheLineShowsTheFinishTimeAndRewardThenPostsTheTime()
    {
        StartSession();
        // Loading level 0 first leaves the static reward at 100, which the stats row shows as the
        // coin value.
        Picker().GetLevelData(0);
        Engine.Run(0.05f);
        Engine.RegisterScene("TimeAttack", BuildRace);
        SceneManager.LoadScene("TimeAttack");
        Countdown countdown = Object.FindObjectOfType<Countdown>();
        // Waits up to 80 seconds of engine time for the countdown to pass 65.7 s. That reading
        // formats as "01:05": one whole minute plus five whole seconds, with the fraction dropped.
        Assert.True(Engine.RunUntil(() => countdown.GetCurrentTime() >= 65.7f, 80f));

        float finish = countdown.GetCurrentTime();
        GameObject car = GameObject.FindWithTag("Player"), hud = Object.FindObjectOfType<Hud>().gameObject;
        // The finish is delivered as a trigger message with the car's collider instead of by
        // driving the car into the line.
        Object.FindObjectOfType<TimeAttackFinishLine>().SendMessage("OnTriggerEnter2D", car.GetComponent<BoxCollider2D>());
        // Finishing hides both the car and the HUD and shows the win canvas at once, while the
        // stats panel stays hidden.
        Assert.False(car.activeSelf || hud.activeSelf);
        var panel = Object.FindObjectOfType<TimeAttackRaceOverCanvasScript>();
        Assert.True(panel.winCanvas.activeSelf && !panel.statsPanel.activeSelf);

        Engine.Run(0.6f);
        var row = Engine.Get<LevelEndFieldClass[]>(panel.statsPanel.GetComponent<LevelEndStatsTimeAttack>(), "DisplayArray")[0];
        // After 0.6 s the stats row shows name, time, xp 25 and the level's reward 100, but no
        // result has been posted yet.
        Assert.Equal(new[] { "Racer", "01:05", "25", "100" }, new[] { row.Name.text, row.Time.text, row.Xp.text, row.Coin.text });
        Assert.Empty(server.TimeAttackResults);
        Engine.Run(0.6f);
        // After a further 0.6 s exactly one result is posted.
        var result = Assert.Single(server.TimeAttackResults);
        Assert.Equal(("u1001", 0), (result.UserId, result.LevelNumber));
        // The posted time matches the countdown's reading at the finish to three decimals, so the
        // timer stopped at the moment the line was crossed.
        Assert.Equal(finish, result.Time, 3);
        Assert.Equal("01:05", timer.text);
    }

    [Fact]
    public void RestartAndHomePlayTheWipeThenReloadTheRaceOrLoadTheHomeScene()
    {
        StartSession();
        TimeAttackRaceOverCanvasScript panel = null;
        int loads = 0;
        // The builder counts loads and reassigns panel on every load, so after a reload the test
        // holds the rebuilt panel.
        Engine.RegisterScene("TimeAttack", () =>
        {
            loads++;
            panel = Build<TimeAttackRaceOverCanvasScript>("RaceOverPanel", ("wipeEffect", new GameObject("WipeEffect")));
            panel.wipeEffect.SetActive(false);
            panel.gameObject.SetActive(true);
        });
        // Home is registered with no builder, so only the switch of the active scene is checked.
        Engine.RegisterScene("Home", null);
        SceneManager.LoadScene("TimeAttack");

        panel.Restart();
        Assert.True(panel.wipeEffect.activeSelf);
        // The wipe shows at once, and the reload lands between 1.7 s and 1.85 s later; at that
        // point loads goes from 1 (initial load) to 2.
        Engine.Run(1.7f);
        Assert.Equal(1, loads);
        Engine.Run(0.15f);
        Assert.Equal(2, loads);

        // Called on the panel rebuilt by the reload; the scene switches to Home within the same
        // 1.7 s to 1.85 s window.
        panel.Home();
        Assert.True(panel.wipeEffect.activeSelf);
        Engine.Run(1.7f);
        Assert.Equal("TimeAttack", SceneManager.GetActiveScene().name);
        Engine.Run(0.15f);
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
    }

    Leaderboard BuildLeaderboard()
    {
        TextMeshProUGUI Boxed(string name)
        {
            var text = Text<TextMeshProUGUI>(name);
            text.transform.SetParent(new GameObject(name + "Box").AddComponent<Image>().transform);
            return text;
        }
        TextMeshProUGUI[] Column(string name) => Enumerable.Range(0, 10).Select(i => name == "Rank" ? Boxed(name + i) : Text<TextMeshProUGUI>(name + i)).ToArray();
        // Every reward preview starts hidden and carries an Animator, so the tests can check the
        // triggers it receives.
        GameObject Reward(string name) { var go = new GameObject(name); go.SetActive(false); go.AddComponent<Animator>(); return go; }
        legendary = Reward("Legendary");
        epic = Reward("Epic");
        common = Reward("Common");
        common.transform.SetParent(new GameObject("CommonBox").AddComponent<Image>().transform);
        uncommon = new[] { Reward("Uncommon0"), Reward("Uncommon1") };
        var board = Build<Leaderboard>("Leaderboard", ("rankTexts", Column("Rank")), ("usernameTexts", Column("Name")),
            ("timeTexts", Column("Time")), ("playerRankText", Boxed("PlayerRank")), ("playerUsernameText", Text<TextMeshProUGUI>("PlayerName")),
            ("playerTimeText", Text<TextMeshProUGUI>("PlayerTime")), ("remainingTimeText", Text<TextMeshProUGUI>("TimeLeft")),
            ("nextButton", new GameObject("Next").AddComponent<Button>()), ("nextButtonText", Text<TextMeshProUGUI>("NextText")),
            ("goldenSprite", golden), ("purpleSprite", purple), ("legendaryReward", legendary), ("epicReward", epic),
            ("rareReward", Reward("Rare")), ("commonReward", common), ("uncommonRewards", uncommon),
            ("legendaryAnimator", legendary.GetComponent<Animator>()), ("commonAnimator", common.GetComponent<Animator>()));
        board.gameObject.SetActive(true);
        return board;
    }

    /// <summary>
    /// Looks the label up by object name, so it relies on names such as Rank0 or PlayerRank being
    /// unique in the scene.
    /// </summary>
    static string Shown(string name) => GameObject.Find(name).GetComponent<TMP_Text>().text;

    static Image Box(string name) => GameObject.Find(name + "Box").GetComponent<Image>();

    [Fact]
    public void LeaderboardRanksTheChosenLevelByBestTimeAndShowsThePlayersRowOutsideTheTop10()
    {
        StartSession();
        // Level 0 holds times of 10, 12.34 and 30 s. Ascending order ranks rival1, Racer, rival2,
        // each with one decimal and " sec".
        Rival("rival1", 10);
        Rival("rival2", 30);
        PostTime("tok-racer-1001", "u1001", 12.34);
        GetTimeAttackLevelData picker = Picker();
        picker.GetLevelData(0);
        Engine.Run(0.05f);
        Leaderboard board = BuildLeaderboard();
        Engine.Run(0.05f);
        Assert.Equal(new[] { "1", "rival1", "10.0 sec", "2", "Racer", "12.3 sec", "3", "rival2", "30.0 sec" },
            Enumerable.Range(0, 3).SelectMany(i => new[] { Shown("Rank" + i), Shown("Name" + i), Shown("Time" + i) }));
        // Only the player's own row in the list gets the golden box; the other rows get purple.
        Assert.Equal(new[] { purple, golden, purple }, Enumerable.Range(0, 3).Select(i => Box("Rank" + i).sprite));
        // While the player is inside the top ten, the separate player row stays empty and both its
        // box and the common reward box are disabled.
        Assert.Equal(("", false, false), (Shown("PlayerRank"), Box("PlayerRank").enabled, Box("Common").enabled));
        Assert.Equal(("Next", true), (Shown("NextText"), GameObject.Find("Next").GetComponent<Button>().interactable));

        // Level 1 gets ten rivals from 11.03 s (i = 3) to 11.12 s (i = 12), all faster than 12.34
        // s. This pushes the player to rank 11, outside the ten rows.
        for (int i = 3; i <= 12; i++) Rival("rival" + i, 11 + i / 100.0, 1);
        PostTime("tok-racer-1001", "u1001", 12.34, 1);
        picker.GetLevelData(1);
        Engine.Run(0.05f);
        board.OpenLeaderboard();
        Engine.Run(0.05f);
        // rival3 leads, which shows that only level 1 times are ranked and the level 0 rivals are
        // left out.
        Assert.Equal("rival3", Shown("Name0"));
        Assert.Equal(new[] { "11", "Racer", "12.3 sec" }, new[] { Shown("PlayerRank"), Shown("PlayerName"), Shown("PlayerTime") });
        Assert.Equal((golden, true, true), (Box("PlayerRank").sprite, Box("PlayerRank").enabled, Box("Common").enabled));
        Assert.All(Enumerable.Range(0, 10), i => Assert.Equal(purple, Box("Rank" + i).sprite));
        // Because level 1 has expired, Next is disabled with "Event Expired" and the
        // remaining-time label is empty.
        Assert.Equal(("Event Expired", false, ""), (Shown("NextText"), GameObject.Find("Next").GetComponent<Button>().interactable, Shown("TimeLeft")));
    }

    [Fact]
    public void RewardPreviewsOpenOneAtATimeAndTheGarageOpens()
    {
        StartSession();
        Leaderboard board = BuildLeaderboard();
        GameObject garage = new GameObject("Garage");
        garage.SetActive(false);
        // The canvas manager is active so OpenGarage has a garage canvas to show.
        Build<New_CanvasManager>("CanvasManager", ("garageCanvas", garage)).gameObject.SetActive(true);
        Engine.Run(0.05f);

        board.ShowReward("Legendary");
        Assert.True(legendary.activeSelf);
        Assert.Equal(new[] { "Show" }, legendary.GetComponent<Animator>().triggers);
        // Names match as both "Legendary" and lowercase "epic". Showing one preview hides the one
        // that was open, and asking for the open one again closes it.
        board.ShowReward("epic");
        Assert.True(epic.activeSelf && !legendary.activeSelf);
        board.ShowReward("epic");
        Assert.False(epic.activeSelf);
        // "uncommon" opens both uncommon previews together, and an unknown name only logs a
        // warning.
        board.ShowReward("uncommon");
        Assert.True(uncommon.All(u => u.activeSelf));
        board.ShowReward("mythic");
        Assert.Contains("Warning: Invalid reward type specified.", Engine.Log);
        // Clicking uncommon index 1 closes that preview and leaves index 0 open.
        board.OnUncommonRewardButtonClick(1);
        Assert.True(uncommon[0].activeSelf && !uncommon[1].activeSelf);
        board.OnCommonRewardBoxClick();
        Assert.False(Box("Common").enabled);
        // The common box click toggles the box image off and back on. Across both clicks the
        // common animator receives exactly one Show trigger.
        board.OnCommonRewardBoxClick();
        Assert.True(Box("Common").enabled);
        Assert.Equal(new[] { "Show" }, common.GetComponent<Animator>().triggers);

        board.OpenGarage();
        Assert.True(garage.activeSelf);
    }

    [Fact]
    public void TutorialShowsOnTheFirstRunOnlyAndEnablesTimeAttackAfterTheFirstButton()
    {
        // Builds the tutorial with one dialogue line and both highlights hidden, activates it and
        // ticks one frame so its startup runs.
        TATutorialManager Launch()
        {
            var tutorial = Build<TATutorialManager>("TutorialCanvas", ("tutorialObject", new GameObject("Tutorial")),
                ("firstButtonHighlight", new GameObject("FirstHighlight")), ("secondButtonHighlight", new GameObject("SecondHighlight")),
                ("dialogueText", Text<TextMeshProUGUI>("Dialogue")), ("dialogues", new[] { "Tap Play" }),
                ("firstButton", new GameObject("Play").AddComponent<Button>()), ("timeAttackButton", new GameObject("TimeAttack").AddComponent<Button>()));
            tutorial.firstButtonHighlight.SetActive(false);
            tutorial.secondButtonHighlight.SetActive(false);
            tutorial.gameObject.SetActive(true);
            Engine.Tick(0.02f);
            return tutorial;
        }
        TATutorialManager first = Launch();
        Assert.True(first.tutorialObject.activeSelf && first.firstButtonHighlight.activeSelf);
        Assert.Equal(("Tap Play", false), (first.dialogueText.text, first.timeAttackButton.interactable));
        // After 2.6 s the tutorial overlay is gone, yet the time attack button stays locked until
        // the first button is pressed.
        Engine.Run(2.6f);
        Assert.False(first.tutorialObject.activeSelf || first.timeAttackButton.interactable);
        // The press plus one tick unlocks time attack and moves the highlight from the first
        // button to the second.
        first.firstButton.onClick.Invoke();
        Engine.Tick(0.02f);
        Assert.True(first.timeAttackButton.interactable && first.secondButtonHighlight.activeSelf);
        Assert.False(first.firstButtonHighlight.activeSelf);

        // Whatever records that the first run happened survives Engine.Reset, so the second launch
        // skips the tutorial and starts unlocked.
        Engine.Reset();
        TATutorialManager later = Launch();
        Assert.False(later.tutorialObject.activeSelf);
        Assert.True(later.timeAttackButton.interactable);
    }
}
