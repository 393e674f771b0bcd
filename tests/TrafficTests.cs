/*
 * Drives the race scene's roadside pieces: traffic cars, lane markers, enablers, health pickups,
 * obstacle and dialogue triggers, and the tutorial and fuel canvas switches. The constructor loads
 * the registered scene and ticks one frame, so each test starts with the player, a rival tagged
 * Enemy and the camera in place. Helpers create objects inactive and wire their fields through
 * Engine.Set before activating them. Collisions and triggers are delivered with SendMessage rather
 * than through physics.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// What the race scene of example/RaceScene meets on the road: traffic, pickups, hints and
/// dialogues, with the player parked at x 0 and the camera at x 5.
/// </summary>
public class TrafficTests : EngineTest
{
    /// <summary>
    /// The player's collider, passed as the other party in trigger and collision messages.
    /// </summary>
    readonly Collider2D player;

    public TrafficTests()
    {
        // The scene is registered before loading, and one tick lets its objects start before
        // Player is read.
        RaceScene.Register();
        SceneManager.LoadScene(RaceScene.Name);
        Engine.Tick(1f / 60f);
        player = RaceScene.Player.GetComponent<Collider2D>();
    }

    static GameObject Put(string name, float x, float y, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        // Created inactive so components added afterwards are fully set up before any of them
        // starts.
        go.SetActive(false);
        go.transform.position = new Vector3(x, y);
        return go;
    }

    static NPCCar Npc(float x, float y, float speed, bool enabled = true)
    {
        GameObject car = Put("NPC", x, y);
        car.AddComponent<SpriteRenderer>();
        GameObject smoke = Engine.Child(car, "Smoke");
        smoke.AddComponent<Animator>();
        smoke.SetActive(false);
        NPCCar npc = car.AddComponent<NPCCar>();
        Engine.Set(npc, "frontWheel", Engine.Child(car, "FrontWheel"));
        Engine.Set(npc, "backWheel", Engine.Child(car, "BackWheel"));
        Engine.Set(npc, "smoke", smoke);
        npc.currentcarSpeed = speed;
        // Passing enabled false leaves the car parked until an enabler wakes it.
        npc.enabled = enabled;
        car.SetActive(true);
        return npc;
    }

    [Fact]
    public void TrafficDrivesItsLaneTakesMarkersAndHitsAndLeavesWhenFarBehind()
    {
        // At speed 5 for 1 s the car goes from x 10 to x 15. On the way it passes the marker at x
        // 13, whose tag sets lane 2 and steers it up from y -3.
        NPCCar car = Npc(10f, -3f, 5f);
        GameObject marker = Put("Marker", 13f, -3f, "SOBSLane 2");
        marker.AddComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
        marker.SetActive(true);
        NPCCar wreck = Npc(20f, 3f, 0f);
        // The car at x -30 is far enough behind to be destroyed within the second.
        NPCCar behind = Npc(-30f, 3f, 0f);
        Engine.Run(1f);
        Assert.Equal(2, car.randomNumber);
        Assert.Equal(15f, car.transform.position.x, 1);
        Assert.InRange(car.transform.position.y, -2.99f, -1f);
        Assert.True(behind == null);

        // Follow is switched off so that only the collision shake moves the camera.
        RaceScene.Camera.GetComponent<CameraFollow>().enabled = false;
        Vector3 rest = RaceScene.Camera.transform.position;
        car.SendMessage("OnCollisionEnter2D", new Collision2D(player));
        Vector3 shaken = RaceScene.Camera.transform.position - rest;
        // The first hit shakes the camera by at most 0.25 on each axis and shows smoke. The camera
        // is back at rest within 1 s, and the car survives.
        Assert.True(shaken != Vector3.zero && Mathf.Abs(shaken.x) <= 0.25f && Mathf.Abs(shaken.y) <= 0.25f);
        Assert.True(car.transform.Find("Smoke").gameObject.activeSelf);
        Engine.Run(1f);
        Assert.Equal(rest, RaceScene.Camera.transform.position);
        Assert.True(car != null);
        // A second hit destroys the car within 0.7 s.
        car.SendMessage("OnCollisionEnter2D", new Collision2D(player));
        Engine.Run(0.7f);
        Assert.True(car == null);

        // A stopped car hit by a lane marker collider is removed after one frame.
        wreck.SendMessage("OnCollisionEnter2D", new Collision2D(marker.GetComponent<Collider2D>()));
        Engine.Tick(1f / 60f);
        Assert.True(wreck == null);
    }

    [Fact]
    public void EnablerWakesParkedTrafficPickupsAndBulldozersForThePlayerOrARival()
    {
        Collider2D rival = GameObject.FindWithTag("Enemy").GetComponent<Collider2D>();
        NPCCar car = Npc(30f, 1f, 4f, false);
        GameObject pickup = Put("Ambulance", 40f, 1f);
        pickup.AddComponent<HealthPickup>().enabled = false;
        GameObject bulldozer = Put("Bulldozer", 50f, 1f);
        bulldozer.AddComponent<Bulldozer>().enabled = false;
        foreach (GameObject parked in new[] { car.gameObject, pickup, bulldozer })
        {
            parked.SetActive(true);
            (parked == bulldozer ? parked : Engine.Child(parked, "Enabler")).AddComponent<NPCEnabler>();
        }
        Engine.Run(0.5f);
        // Parked and disabled, the car has not moved after 0.5 s.
        Assert.Equal(30f, car.transform.position.x);

        // A player and a rival both count: the car and the pickup drive toward +x, while the
        // bulldozer, which carries its own enabler, moves toward -x.
        car.transform.Find("Enabler").SendMessage("OnTriggerEnter2D", player);
        pickup.transform.Find("Enabler").SendMessage("OnTriggerEnter2D", rival);
        bulldozer.SendMessage("OnTriggerEnter2D", player);
        Engine.Run(0.5f);
        Assert.True(car.transform.position.x > 31f);
        Assert.True(pickup.transform.position.x > 41f);
        Assert.True(bulldozer.transform.position.x < 49f);
    }

    [Fact]
    public void HealthPickupHealsThePlayerOrARivalUpToMaxAndGoes()
    {
        AICar rival = GameObject.FindWithTag("Enemy").GetComponent<AICar>();
        CarHealth Pickup()
        {
            GameObject go = Put("Health", 5f, -1f);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<AudioSource>();
            CarHealth health = go.AddComponent<CarHealth>();
            go.SetActive(true);
            return health;
        }
        CarHealth first = Pickup(), second = Pickup();
        Engine.Run(0.2f);
        // The player goes from 50 to 75, a gain of 25, while the rival's 90 is capped at 100.
        RaceScene.Player.health = 50f;
        rival.health = 90f;
        first.SendMessage("OnTriggerEnter2D", player);
        second.SendMessage("OnTriggerEnter2D", rival.GetComponent<Collider2D>());
        Assert.Equal(75f, RaceScene.Player.health);
        Assert.Equal(100f, rival.health);
        // The sprite hides at once, and both pickups are destroyed between 0.45 s and 0.55 s
        // later.
        Assert.False(first.GetComponent<SpriteRenderer>().enabled);
        Engine.Run(0.45f);
        Assert.True(first != null);
        Engine.Run(0.1f);
        Assert.True(first == null && second == null);
    }

    [Fact]
    public void ObstacleTriggerSpawnsItsItemAheadAndShowsItsHint()
    {
        GameObject item = Engine.Prefab("Ambulance");
        GameObject panel = Put("InfoPanel", 0f, 0f);
        GameObject trigger = Put("Obstacle", 0f, -1f);
        trigger.AddComponent<ObstacleSpawning>().spawnItem = item;
        AlertInfo alert = trigger.AddComponent<AlertInfo>();
        Engine.Set(alert, "infoPanel", panel);
        Engine.Set(alert, "infoText", Text<TextMeshProUGUI>("InfoText"));
        trigger.SetActive(true);
        Engine.Tick(1f / 60f);

        // One trigger shows the info panel with the ambulance hint, pauses the game with timeScale
        // 0 and spawns a clone of the item at x 15.
        trigger.SendMessage("OnTriggerEnter2D", player);
        Assert.True(panel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Crash into the Ambulance to get a Health Pickup", GameObject.Find("InfoText").GetComponent<TMP_Text>().text);
        Assert.Equal(15f, GameObject.Find("Ambulance(Clone)").transform.position.x);
    }

    [Fact]
    public void DialogueTriggerStopsTimeForItsTextAndStaysOffOnceTheTutorialIsDone()
    {
        GameObject box = Put("DialogueBox", 0f, 0f);
        DialogueManager manager = Build<DialogueManager>("DialogueManager", ("dialogueBox", box),
            ("dialogueText", Text<TextMeshProUGUI>("DialogueText")), ("dialogueBoxAnimator", box.AddComponent<Animator>()), ("displayDuration", 2f));
        DialogueTrigger Trigger()
        {
            DialogueTrigger trigger = Build<DialogueTrigger>("DialogueTrigger", ("dialogueManager", manager), ("dialogue", "Hold up to change lanes"));
            trigger.gameObject.SetActive(true);
            Engine.Tick(1f / 60f);
            return trigger;
        }
        manager.gameObject.SetActive(true);
        Trigger().SendMessage("OnTriggerEnter2D", player);
        Assert.Equal("Hold up to change lanes", manager.dialogueText.text);
        Assert.Equal(0f, Time.timeScale);
        // The two-second display ends even though timeScale is 0 while it runs. Time then resumes
        // and the box gets an Exit trigger, and it is hidden within another second.
        Engine.Run(2.05f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("Exit", box.GetComponent<Animator>().triggers);
        Engine.Run(1f);
        Assert.False(box.activeSelf);

        manager.CompleteTutorial();
        // CompleteTutorial writes TutorialCompleted as 1 to the prefs file. From then on, a newly
        // started trigger deactivates itself.
        Assert.Contains("\"TutorialCompleted\":1", System.IO.File.ReadAllText(prefsFile));
        Assert.False(Trigger().gameObject.activeSelf);
    }

    [Fact]
    public void TutorialButtonsSetTheKeysAndShowOrHideThePanel()
    {
        GameObject prompt = new GameObject("TutorialPrompt");
        Build<SelectionScreenCanvas>("SelectionScreenCanvas", ("tutorialPrompt", prompt)).gameObject.SetActive(true);
        GameObject panel = Put("TutorialPanel", 0f, 0f), content = Put("TutorialContent", 0f, 0f);
        EnableOrDisableTutorial tutorial = Build<EnableOrDisableTutorial>("Tutorial", ("tutorialPanel", panel), ("tutorialContent", content));
        tutorial.gameObject.SetActive(true);

        // Sets the TutorialCompleted key at once and shows the panel between 0.9 s and 1.1 s
        // later.
        tutorial.ActivateTutorial();
        Assert.True(PlayerPrefs.HasKey("TutorialCompleted"));
        Engine.Run(0.9f);
        Assert.False(panel.activeSelf);
        Engine.Run(0.2f);
        Assert.True(panel.activeSelf);

        tutorial.PlayTutorial();
        Assert.True(content.activeSelf);
        // Skip sets both keys to 1 and hides the prompt on the selection canvas as well as the
        // content. A later ActivateTutorial then leaves the panel hidden.
        tutorial.SkipTutorial();
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialPlayed"));
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompleted"));
        Assert.False(prompt.activeSelf);
        Assert.False(content.activeSelf);
        tutorial.ActivateTutorial();
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void HomeScreenOpensTheFuelCanvasWhenAsked()
    {
        GameObject fuel = Put("FuelCanvas", 0f, 0f);
        // With LoadFuel set, the home screen's init opens the fuel canvas within one frame.
        Build<New_CanvasManager>("New_CanvasManager", ("LoadFuel", true), ("fuelCanvas", fuel)).gameObject.SetActive(true);
        new GameObject("HomeScreen").AddComponent<HomeScreenInit>();
        Engine.Tick(1f / 60f);
        Assert.True(fuel.activeSelf);
    }
}
