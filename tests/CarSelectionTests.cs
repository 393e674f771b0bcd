/*
 * Tests two car pickers and the spawn of the chosen car, building each object from scratch and
 * binding its fields by name. CarManager pages three cars from a CarDB and one CarStats object per
 * car and draws four stat bars; N_CarSelection shows one of three car objects, and LoadPlayerCar
 * spawns the saved choice at a spawn point. Relaunch saves PlayerPrefs and resets the engine
 * between steps, so a choice survives only through what was saved.
 */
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
    /// <summary>
    /// One row per car: top speed, acceleration, handling and durability, in the order of the bars,
    /// and each value is also the bar width in percent that the screen should show.
    /// </summary>
    static readonly float[][] Stats = { new[] { 75f, 40f, 60f, 90f }, new[] { 50f, 70f, 80f, 40f }, new[] { 95f, 20f, 85f, 60f } };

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
        // Each CarStats object is named after its car plus Car, which is the name the screen's one
        // active car object must have.
        List<CarStats> stats = Stats.Select((s, i) => Build<CarStats>(Names[i] + "Car",
            ("topSpeed", s[0]), ("accleration", s[1]), ("handling", s[2]), ("maxHealth", s[3]))).ToList();
        var bars = new[] { "topSpeedUI", "accelerationUI", "handlingUI", "durabilityUI" }.Select(n => (n, (object)Text<Image>(n)));
        CarManager screen = Build<CarManager>("CarManager", bars.Concat(new (string, object)[]
        {
            ("carStats", stats), ("carObjects", stats.Select(c => c.gameObject).ToList()), ("carDB", db),
            ("carNameText", Text<TextMeshProUGUI>("CarName")), ("selectedCarSprite", Text<SpriteRenderer>("CarIcon")), ("isCarSelected", true),
        }).ToArray());
        screen.gameObject.SetActive(true);
        // One frame lets the screen show its starting car before it is returned.
        Engine.Tick(1f / 60f);
        return screen;
    }

    /// <summary>The name, the icon, the car objects shown and the four stat bars' widths in percent.</summary>
    static (string, string, string, string) Shown(CarManager screen) =>
        (Engine.Get<TextMeshProUGUI>(screen, "carNameText").text, Engine.Get<SpriteRenderer>(screen, "selectedCarSprite").sprite.name,
        string.Join(",", Engine.Get<List<GameObject>>(screen, "carObjects").Where(c => c.activeSelf).Select(c => c.name)),
        string.Join(",", new[] { "topSpeedUI", "accelerationUI", "handlingUI", "durabilityUI" }
            .Select(n => Mathf.RoundToInt(Engine.Get<Image>(screen, n).rectTransform.anchorMax.x * 100f))));

    /// <summary>
    /// Expected view of a car index: its name twice, for the text and the icon, its CarStats
    /// object's name, and its stats as bar widths; Page(0) is Mustang, Mustang, MustangCar,
    /// 75,40,60,90.
    /// </summary>
    static (string, string, string, string) Page(int car) => (Names[car], Names[car], Names[car] + "Car", string.Join(",", Stats[car]));

    [Fact]
    public void CarManagerPagesTheCarsWithWrapShowsTheStatsAndStartsFromTheSavedCar()
    {
        CarManager screen = CarScreen();
        Assert.Equal(Page(0), Shown(screen));
        // Previous from car 0 wraps to car 2, next from 2 wraps back to 0, and the index reached,
        // 1, is saved as selectedOption.
        screen.PrevOption();
        Assert.Equal(Page(2), Shown(screen));
        screen.NextOption();
        Assert.Equal(Page(0), Shown(screen));
        screen.NextOption();
        Assert.Equal(Page(1), Shown(screen));
        Assert.Equal(1, PlayerPrefs.GetInt("selectedOption"));

        // After the relaunch the screen opens on the saved car 1, Buggy.
        Relaunch();
        Assert.Equal(Page(1), Shown(CarScreen()));
    }

    /// <summary>
    /// Prefabs for the spawner to clone, plain scene objects for the picker.
    /// </summary>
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
        // Previous from Mustang wraps to Truck, and two nexts reach Buggy, the choice StartGame
        // saves.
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
        // After the relaunch LoadPlayerCar clones the saved Buggy prefab at the spawn point (4,
        // -2).
        Build<LoadPlayerCar>("LoadPlayerCar", ("carPrefabs", Cars(true)), ("spawnPoint", spawn.transform)).gameObject.SetActive(true);
        Engine.Tick(1f / 60f);
        Assert.Equal(new Vector3(4f, -2f), GameObject.Find("Buggy(Clone)").transform.position);

        Relaunch();
        // The picker itself also opens on the saved Buggy and moves on to Truck.
        picker = Picker();
        Assert.Equal("Buggy", Visible(picker));
        picker.NextCar();
        Assert.Equal("Truck", Visible(picker));
    }
}
