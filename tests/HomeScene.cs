/*
 * Sets up the home scene's managers for tests against the back end. Launch resets the engine and
 * builds each manager on an inactive object with its scene fields set. It then activates them all
 * in one listed order, so no start-up code runs before every field is wired. The protected fields
 * keep the managers, the top bar texts and the initially hidden screens, so tests can see what the
 * scene shows; Shown and TopBar read that text back.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The home scene's objects, built as the engine's scene holds them, on the back-end stand-in.
/// </summary>
public abstract class HomeScene : BackEndTest
{
    /// <summary>
    /// Two avatar sprites become the icons of the avatars a0 and a1 given to GameDataManager.
    /// </summary>
    protected readonly Sprite[] icons = { new Sprite("Avatar0", Vector2.one), new Sprite("Avatar1", Vector2.one) };
    protected GameDataManager data;
    protected New_LevelManager level;
    protected MessageManager messages;
    protected SpawnManager spawn;
    protected New_CanvasManager canvases;
    protected TMP_Text userName, coins, gems;
    protected GameObject gear, welcome, garage;

    /// <summary>A new launch: the engine starts afresh and loads the home scene.</summary>
    protected void Launch()
    {
        // Reset comes first, so a second Launch in one test drops the earlier scene's objects like
        // a fresh start.
        Engine.Reset();
        data = Build<GameDataManager>("GameDataManager", ("Link", Link()),
            ("avtars", new[] { new Avtar { id = "a0", icon = icons[0] }, new Avtar { id = "a1", icon = icons[1] } }));
        level = Build<New_LevelManager>("New_LevelManager");
        PersistentUI topBar = Build<PersistentUI>("PersistentUI", ("usernameText", userName = Text<TextMeshProUGUI>("Username")),
            ("coinsText", coins = Text<TextMeshProUGUI>("Coins")), ("gemsText", gems = Text<TextMeshProUGUI>("Gems")));
        messages = Build<MessageManager>("MessageManager", ("messageCanvasPrefab", Canvas("MessageCanvas")),
            ("ReloadCanvasPrefab", Canvas("ReloadCanvas")));
        LoadingCanvas loading = Build<LoadingCanvas>("LoadingCanvas", ("gearLoadingScreen", gear = Hidden("GearLoading")));
        FreecarEnabler freecar = Build<FreecarEnabler>("FreecarEnabler", ("welcomeScreenCanvas", welcome = Hidden("WelcomeCanvas")));
        garage = new GameObject("Garage");
        spawn = Build<SpawnManager>("SpawnManager", ("garage", garage.transform), ("carLists", new List<CarList>
        {
            new CarList { CarName = CarName.Mustang, carObj = Engine.Prefab("MustangCar") },
            new CarList { CarName = CarName.Buggy, carObj = Engine.Prefab("BuggyCar") },
        }));
        canvases = Build<New_CanvasManager>("New_CanvasManager", ("fuelCanvas", Hidden("FuelCanvas")), ("garageCanvas", Hidden("GarageCanvas")));
        // Activation follows this array's order, so GameDataManager is enabled before the top bar,
        // messages, loading, spawn and canvas managers.
        foreach (MonoBehaviour b in new MonoBehaviour[] { data, level, topBar, messages, loading, freecar, spawn, canvases })
        {
            b.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Screens that components switch on later, such as the gear loading screen and the welcome
    /// canvas, start inactive like this.
    /// </summary>
    protected static GameObject Hidden(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// A prefab whose root MessageCanvas points at a TextMeshProUGUI on a child named Text, so
    /// spawned copies have readable message text.
    /// </summary>
    static GameObject Canvas(string name) => Engine.Prefab(name, go =>
        go.AddComponent<MessageCanvas>().messageText = Engine.Child(go, "Text").AddComponent<TextMeshProUGUI>());

    /// <summary>
    /// Finds the spawned copy by its (Clone) suffix; yields null when that canvas was never
    /// spawned.
    /// </summary>
    protected static string Shown(string canvas) => GameObject.Find(canvas + "(Clone)")?.GetComponent<MessageCanvas>().messageText.text;

    protected (string, string, string) TopBar() => (userName.text, coins.text, gems.text);
}
