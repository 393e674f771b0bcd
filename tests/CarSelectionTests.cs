using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The car pickers and the spawn of the chosen car, each built as its scene holds it.
/// </summary>
public class CarSelectionTests : EngineTest
{
    static readonly string[] Names = { "Mustang", "Buggy", "Truck" };

    /// <summary>Quitting writes PlayerPrefs, as the engine does; then the next launch starts afresh.</summary>
    static void Relaunch()
    {
        PlayerPrefs.Save();
        Engine.Reset();
    }

    static CarManager CarScreen()
    {
        CarDB db = ScriptableObject.CreateInstance<CarDB>();
        db.car = Names.Select(n => new CarSelection { carName = n, carIcon = new Sprite(n, Vector2.one) }).ToArray();
        CarStats stats = Build<CarStats>("Car", ("topSpeed", 75f), ("accleration", 40f), ("handling", 60f), ("maxHealth", 90f));
        var bars = new[] { "topSpeedUI", "accelerationUI", "handlingUI", "durabilityUI" }.Select(n => (n, (object)Text<Image>(n)));
        CarManager screen = Build<CarManager>("CarManager", bars.Concat(new (string, object)[]
        {
            ("carStats", new List<CarStats> { stats }), ("carObjects", new List<GameObject> { stats.gameObject }), ("carDB", db),
            ("carNameText", Text<TextMeshProUGUI>("CarName")), ("selectedCarSprite", Text<SpriteRenderer>("CarIcon")), ("isCarSelected", true),
        }).ToArray());
        screen.gameObject.SetActive(true);
        Engine.Tick(1f / 60f);
        return screen;
    }

    static (string, string) Shown(CarManager screen) =>
        (Engine.Get<TextMeshProUGUI>(screen, "carNameText").text, Engine.Get<SpriteRenderer>(screen, "selectedCarSprite").sprite.name);

    [Fact]
    public void CarManagerPagesTheCarsWithWrapShowsTheStatsAndStartsFromTheSavedCar()
    {
        CarManager screen = CarScreen();
        Assert.Equal(("Mustang", "Mustang"), Shown(screen));
        screen.PrevOption();
        Assert.Equal(("Truck", "Truck"), Shown(screen));
        screen.NextOption();
        Assert.Equal(("Mustang", "Mustang"), Shown(screen));
        screen.NextOption();
        Assert.Equal(("Buggy", "Buggy"), Shown(screen));
        Assert.Equal(1, PlayerPrefs.GetInt("selectedOption"));
        float[] widths = new[] { "topSpeedUI", "accelerationUI", "handlingUI", "durabilityUI" }
            .Select(n => Engine.Get<Image>(screen, n).rectTransform.anchorMax.x).ToArray();
        Assert.Equal(new[] { 0.75f, 0.4f, 0.6f, 0.9f }, widths);

        Relaunch();
        Assert.Equal(("Buggy", "Buggy"), Shown(CarScreen()));
    }

    static GameObject[] Cars(bool prefabs) =>
        Names.Select(n => prefabs ? Engine.Prefab(n) : new GameObject(n)).ToArray();

    static N_CarSelection Picker()
    {
        GameObject[] cars = Cars(false);
        cars[1].SetActive(false);
        cars[2].SetActive(false);
        N_CarSelection picker = Build<N_CarSelection>("CarSelection", ("cars", cars));
        picker.gameObject.SetActive(true);
        Engine.Tick(1f / 60f);
        return picker;
    }

    static string Visible(N_CarSelection picker) => string.Join(",", picker.cars.Where(c => c.activeSelf).Select(c => c.name));

    [Fact]
    public void OlderPickerWrapsShowsOneCarSavesItAndTheGameSpawnsIt()
    {
        N_CarSelection picker = Picker();
        picker.PreviousCar();
        Assert.Equal("Truck", Visible(picker));
        picker.NextCar();
        Assert.Equal("Mustang", Visible(picker));
        picker.NextCar();
        Assert.Equal("Buggy", Visible(picker));
        picker.StartGame();

        Relaunch();
        GameObject spawn = new GameObject("SpawnPoint");
        spawn.transform.position = new Vector3(4f, -2f);
        Build<LoadPlayerCar>("LoadPlayerCar", ("carPrefabs", Cars(true)), ("spawnPoint", spawn.transform)).gameObject.SetActive(true);
        Engine.Tick(1f / 60f);
        Assert.Equal(new Vector3(4f, -2f), GameObject.Find("Buggy(Clone)").transform.position);

        Relaunch();
        picker = Picker();
        Assert.Equal("Buggy", Visible(picker));
        picker.NextCar();
        Assert.Equal("Truck", Visible(picker));
    }
}
