/*
 * Plays the race scene that RaceScene builds, using the seeded player's session against the back
 * end. Race registers a track of 60 units with a chosen player speed and boss flag, starts the
 * session, ticks once and loads the scene. StartRace runs until the countdown completes. Finish
 * resends the finish triggers until the results canvas shows its win or lose panel. Tests then
 * read positions, HUD text, rankings, server race saves and pause menu state.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The race scene of example/RaceScene, played with the seeded player's session.
/// </summary>
public class RaceTests : BackEndTest
{
    /// <summary>
    /// The default player speed of 30 wins; FourthPlaceLoses uses 16 to fall behind.
    /// </summary>
    static void Race(float playerSpeed = 30f, bool boss = false)
    {
        RaceScene.Register(60f, playerSpeed, boss);
        RaceScene.StartSession(Link());
        // The tick gives the session objects their first frame before the race scene loads.
        Engine.Tick(1f / 60f);
        SceneManager.LoadScene(RaceScene.Name);
    }

    /// <summary>
    /// RunUntil returns false if the countdown is still running after 9 s, which fails the test.
    /// </summary>
    static void StartRace() => Assert.True(Engine.RunUntil(() => RaceScene.Countdown.isCountDownComplete, 9f));

    static RaceOverCanvasScript Finish()
    {
        Assert.True(Engine.RunUntil(() =>
        {
            // Triggers are sent on every step until a results canvas exists with either panel
            // active, within 20 s.
            RaceScene.SendFinishTriggers();
            return Object.FindObjectOfType<RaceOverCanvasScript>() is RaceOverCanvasScript r && (Engine.Get<GameObject>(r, "winPanel").activeSelf || Engine.Get<GameObject>(r, "loosePanel").activeSelf);
        }, 20f));
        return Object.FindObjectOfType<RaceOverCanvasScript>();
    }

    static string Shown(RaceOverCanvasScript results, string field) => Engine.Get<TMP_Text>(results, field).text;

    [Fact]
    public void CountdownWaitsForTheLoadedLevelThenStartsTheRaceInHudOrder()
    {
        Race();
        // With the level marked unloaded, nothing starts: after 9 s the countdown image is hidden
        // and the player is still at x 0.
        New_LevelManager.Instance.isloaded = false;
        Engine.Run(9f);
        Assert.False(RaceScene.CountDownImage.activeSelf);
        Assert.Equal(0f, RaceScene.Player.transform.position.x);

        New_LevelManager.Instance.isloaded = true;
        // About four seconds after loading completes, the countdown image is up and its CountDown
        // clip is playing.
        Engine.Run(4.1f);
        AudioSource sound = RaceScene.Countdown.GetComponent<AudioSource>();
        Assert.True(RaceScene.CountDownImage.activeSelf);
        Assert.Equal("CountDown", sound.clip.name);
        Assert.True(sound.isPlaying);

        // Five more seconds show 00:01 on the timer, and both the player and the rivals have moved
        // past x 5.
        Engine.Run(5f);
        Assert.Equal("00:01", RaceScene.TimerText.text);
        Assert.True(RaceScene.Player.transform.position.x > 5f);
        GameObject[] rivals = GameObject.FindGameObjectsWithTag("Enemy");
        // Rivals found by the Enemy tag carry the profile names from RaceScene.Rivals, in that
        // order.
        Assert.Equal(RaceScene.Rivals, rivals.Select(r => r.GetComponent<AICar>().AiProfileName));
        Assert.All(rivals, r => Assert.True(r.GetComponent<AICar>().enabled && r.transform.position.x > 5f));
        Ranking[] ranking = RankManager.instance.ranking;
        Assert.Equal(5, ranking.Length);
        Carsinrace[] order = Object.FindObjectOfType<Hud>().sortedCars;
        // Each ranking's rank indexes the Hud's sorted cars to a car of the same name, so both
        // agree on order.
        Assert.All(ranking, r => Assert.Equal(r.name, order[r.rank].name));
    }

    [Fact]
    public void BossLevelTimerCountsDownFromFourMinutes()
    {
        Race(boss: true);
        StartRace();
        Engine.Run(0.5f);
        // The boss timer counts down, so half a second into 4:00 it reads 03:59.
        Assert.Equal("03:59", RaceScene.TimerText.text);
    }

    [Fact]
    public void HoldingASteeringButtonMovesThePlayerAcrossTheLanes()
    {
        Race();
        StartRace();
        Animator up = RaceScene.Up.GetComponent<Animator>();
        // Pressing sets the animator's Clicked flag. After 0.25 s the car is still near y 0, and
        // after 2 s more it rests at Lanes[3].
        RaceScene.Up.OnPointerDown(new PointerEventData());
        Assert.True(up.GetBool("Clicked"));
        Engine.Run(0.25f);
        Assert.Equal(0f, RaceScene.Player.transform.position.y, 1);
        Engine.Run(2f);
        Assert.Equal(RaceScene.Lanes[3], RaceScene.Player.transform.position.y);
        // Releasing clears Clicked, and the car stays on its lane rather than drifting.
        RaceScene.Up.OnPointerUp(new PointerEventData());
        Assert.False(up.GetBool("Clicked"));
        Engine.Run(0.5f);
        Assert.Equal(RaceScene.Lanes[3], RaceScene.Player.transform.position.y);

        RaceScene.Down.OnPointerDown(new PointerEventData());
        Engine.Run(0.5f);
        RaceScene.Down.OnPointerUp(new PointerEventData());
        Engine.Run(0.5f);
        // Holding Down for half a second leaves the car 2 units below Lanes[3] once it settles.
        Assert.Equal(RaceScene.Lanes[3] - 2f, RaceScene.Player.transform.position.y, 1);
        Assert.False(RaceScene.Down.GetComponent<Animator>().GetBool("Clicked"));
    }

    [Fact]
    public void CameraKeepsItsOffsetAndProgressBarsFillTowardTheFinish()
    {
        Race();
        StartRace();
        RaceScene.Up.OnPointerDown(new PointerEventData());
        Engine.Run(2f);
        Vector3 car = RaceScene.Player.transform.position;
        // The camera follows at x + 5 while its y stays at 1.
        Assert.Equal(car.x + 5f, RaceScene.Camera.transform.position.x, 3);
        Assert.Equal(1f, RaceScene.Camera.transform.position.y);

        // Progress is the car's x over the 60-unit track, so a car at x 30 fills half the bar; the
        // image fill and the slider agree.
        Assert.Equal(car.x / 60f, RaceScene.Progress.GetComponentInChildren<UnityEngine.UI.Image>().fillAmount, 3);
        Assert.Equal(car.x / 60f, RaceScene.Progress.GetComponent<UnityEngine.UI.Slider>().value, 3);
        GameObject rival = GameObject.FindGameObjectsWithTag("Enemy")[1];
        UnityEngine.UI.Slider bar = GameObject.Find(RaceScene.Rivals[1] + " Progress").GetComponent<UnityEngine.UI.Slider>();
        // The rival's slider is found by its profile name plus " Progress" and matches its x over
        // 60 to one decimal.
        Assert.Equal(rival.transform.position.x / 60f, bar.value, 1);
    }

    [Fact]
    public void FinishSavesTheRaceAndShowsTheTimesThenTheWin()
    {
        Race();
        StartRace();
        RaceOverCanvasScript results = Finish();

        Assert.Equal("00:02", RaceScene.TimerText.text);
        // The server stores rank "0" for this race, while the win panel shows Rank 1.
        Assert.Contains(server.RaceSaves, s => s.UserId == RaceScene.UserId && s.Level == "1" && s.Rank == "0");
        Assert.Equal("00:02", Shown(results, "playerTimeText"));
        TMP_Text[] rows = Engine.Get<TMP_Text[]>(results, "aiTimeTexts");
        Assert.Equal(RaceScene.Rivals, rows.Select(r => r.text.Split(' ')[0]));
        // Each rival row ends with a time in mm:ss.
        Assert.Matches(@" \d\d:\d\d$", rows[3].text);
        Assert.True(Engine.Get<GameObject>(results, "winPanel").activeSelf);
        Assert.Equal("Rank 1", Shown(results, "winRankText"));
        // Finishing first lights all three stars.
        Assert.Equal(3, Engine.Get<GameObject[]>(results, "stars").Count(s => s.activeSelf));
        Vector3 stopped = RaceScene.Player.transform.position;
        Engine.Run(2f);
        // After the finish the car's speed is 0 and it stays where it stopped.
        Assert.Equal((0f, stopped), (RaceScene.Player.CurrentCarSpeed, RaceScene.Player.transform.position));
    }

    [Fact]
    public void FourthPlaceLosesAndARivalsCrossingStopsItsTime()
    {
        Race(playerSpeed: 16f);
        StartRace();
        RaceOverCanvasScript results = Finish();

        Assert.True(Engine.Get<GameObject>(results, "loosePanel").activeSelf);
        Assert.False(Engine.Get<GameObject>(results, "winPanel").activeSelf);
        Assert.Equal("Rank 4", Shown(results, "looseRankText"));
        Ranking blaze = RankManager.instance.ranking.Single(r => r.name == RaceScene.Rivals[0]);
        Assert.True(blaze.PassedFinishline);
        // Blaze's time was recorded when it crossed, at least a second before the current race
        // time.
        Assert.True(blaze.raceTime < RaceScene.Countdown.GetCurrentTime() - 1f);
    }

    [Fact]
    public void PauseShowsTheObjectivesAndItsButtonsResumeMuteReplayAndGoHome()
    {
        // Registers a Home scene so the pause menu's Home button has a scene to load.
        Engine.RegisterScene("Home", null);
        Race();
        StartRace();
        Engine.PressKey(KeyCode.Escape);
        Engine.Run(0.05f);
        GameObject canvas = RaceScene.Pause.gameObject;
        // Pausing stops time and turns off the camera's AudioListener.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(RaceScene.Camera.GetComponent<AudioListener>().enabled);
        Assert.True(canvas.activeSelf);
        Assert.Equal("Finish in the top 3", canvas.transform.Find("Objective2").GetComponent<TMP_Text>().text);
        // Only the first objective's tick is shown.
        Assert.Equal(new[] { true, false, false }, new[] { "Tick1", "Tick2", "Tick3" }.Select(t => canvas.transform.Find(t).gameObject.activeSelf));

        UnityEngine.UI.Button Click(string name)
        {
            UnityEngine.UI.Button button = RaceScene.Pause.transform.Find(name).GetComponent<UnityEngine.UI.Button>();
            button.onClick.Invoke();
            return button;
        }
        Click("Sound");
        // Sound toggles the global listener volume between 0 and 1.
        Assert.Equal(0f, AudioListener.volume);
        Click("Sound");
        Assert.Equal(1f, AudioListener.volume);
        Click("Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(RaceScene.Camera.GetComponent<AudioListener>().enabled);
        Assert.False(canvas.activeSelf);
        Assert.True(Object.FindObjectOfType<Hud>() != null);

        Engine.PressKey(KeyCode.Escape);
        Engine.Run(0.05f);
        // The level manager's Home action must already be set before Replay is clicked.
        Assert.NotNull(Engine.Get<System.Action>(New_LevelManager.Instance, "Home"));
        Click("Replay");
        Engine.Tick(1f / 60f);
        // Unity's == reports a destroyed object as null, so the reload removed the old pause
        // canvas.
        Assert.True(canvas == null);
        Assert.Equal(RaceScene.Name, SceneManager.GetActiveScene().name);
        // Replay and Home both restore timeScale to 1, so the paused state does not carry over.
        Assert.Equal(1f, Time.timeScale);
        StartRace();

        Engine.PressKey(KeyCode.Escape);
        Engine.Run(0.05f);
        Click("Home");
        Engine.Tick(1f / 60f);
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void LevelBannerShowsTheLevelForThreeSecondsOrHidesWithoutALevelManager()
    {
        RaceScene.Register();
        SceneManager.LoadScene(RaceScene.Name);
        Engine.Tick(1f / 60f);
        // With no session started, the level banner is gone after one frame.
        Assert.Null(GameObject.Find("LevelNumberCanvas"));

        RaceScene.StartSession(Link(), 7);
        SceneManager.LoadScene(RaceScene.Name);
        // With level 7, the banner reads Level 7 at 2.9 s and is gone by 3.1 s.
        Engine.Run(2.9f);
        Assert.Equal("Level 7", GameObject.Find("LevelNumber").GetComponent<TMP_Text>().text);
        Engine.Run(0.2f);
        Assert.Null(GameObject.Find("LevelNumberCanvas"));
    }
}
