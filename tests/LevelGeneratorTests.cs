/*
 * Checks three level builders by placing prefab copies and reading back their names, counts and
 * positions. The main test registers the desert track pieces and a powerup set as resources, lays
 * four lanes, an AI car list and three spawners, and runs GenerateLevelPrefab with different
 * switches and race lengths. It then checks the summary kept by LevelGeneratorDisplay, a save and
 * reload of level data in a temporary folder, and DeleteGeneratedObjects. The other tests cover
 * RoadGenerator's alternating segments and BridgeTrackGenerator's edge-to-edge pieces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelGeneratorTests : EngineTest
{
    /// <summary>
    /// MinGap equals MaxGap, so spacing is fixed and positions can be asserted exactly; for
    /// example, Range(30, 100, 3, 30) puts the three powerups at 30, 60 and 90.
    /// </summary>
    static RangeGenerator Range(float min, float max, int count, float gap) =>
        new RangeGenerator { MinSpawnRange = min, MaxSpawnRange = max, MaxSpawnCount = count, MinGap = gap, MaxGap = gap };

    /// <summary>
    /// Matches by name prefix. Passing "Desert Road(" keeps only copies of Desert Road, leaving out
    /// Desert Road 2 and Desert Road Last.
    /// </summary>
    static GameObject[] Named(string prefix) =>
        UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.name.StartsWith(prefix)).ToArray();

    /// <summary>
    /// The empty prefix matches every object, and the (Clone) suffix keeps the instantiated copies.
    /// </summary>
    static IEnumerable<GameObject> Clones() => Named("").Where(g => g.name.EndsWith("(Clone)"));

    [Fact]
    public void GenerateLevelPrefabLaysTrackObstaclesPickupsAndBotsAndTheDataRoundTrips()
    {
        foreach (string path in new[] { "Desert/Desert Road", "Desert/Desert Road 2", "Desert/Desert Road Start", "Desert/Desert Road Last" })
        {
            // Substring(7) drops the "Desert/" folder, so the prefab names match the clone names
            // asserted later.
            Engine.RegisterResource("Track Prefabs/" + path, Engine.Prefab(path.Substring(7)));
        }
        Engine.RegisterResource("PowerUp/PowerupSet", Engine.Prefab("PowerupSet"));
        Lane lane = new GameObject("Lane").AddComponent<Lane>();
        for (int i = 0; i < 4; i++)
        {
            lane.laneposition.Add(new GameObject("Lane" + i).transform);
            // Lanes step 1.5 downward in y: 0, -1.5, -3 and -4.5.
            lane.laneposition[i].position = new Vector3(0, -1.5f * i);
        }
        GameObject rival = Engine.Prefab("RivalBuggy");
        // The rival buggy is the only AI car entry; each spawner is later expected to carry it.
        new GameObject("SpawnManager").AddComponent<SpawnManager>().AiList.Add(new AiList { CarName = CarName.Buggy, carObj = rival });
        AISpawner[] spawners = Enumerable.Range(0, 3).Select(i => new GameObject("Spawner" + i).AddComponent<AISpawner>()).ToArray();
        AiProfile bot = new AiProfile { carName = CarName.Buggy, Profilename = "Blaze", carLevel = CarLevel.Level3 };

        // The road length follows carSpeed times raceDuration: 10 × 20 = 200 units here, and 10 ×
        // 8 = 80 in the second run.
        LevelGenerator generator = Build<LevelGenerator>("LevelGenerator", ("carSpeed", 10f), ("raceDuration", 20),
            ("TwoLaneSpawnCount", 2), ("ThreeLaneSpawnCount", 1), ("StaticObstacles", new[] { Engine.Prefab("Cone") }),
            ("FrontMovingObstacles", new[] { Engine.Prefab("Truck") }), ("BackMovingObstacles", new[] { Engine.Prefab("Van") }),
            ("c_FrontMovingObs", Range(10, 300, 3, 5)), ("c_BackMovingObs", Range(10, 300, 3, 5)),
            ("ambulance", Engine.Prefab("Ambulance")), ("ambulanceObjects", Range(40, 200, 0, 60)), ("ambulanceCount", 2),
            ("Bot1", bot), ("Bot2", bot), ("Bot3", bot));
        generator.gameObject.AddComponent<LevelGeneratorDisplay>();
        generator.PowerupObj = Range(30, 100, 3, 30);
        generator.StaticObs = Range(20, 200, 0, 30);
        generator.b_HealthPicups = true;
        generator.gameObject.SetActive(true);
        // With only b_HealthPicups on, this first pass lays just the ambulanceCount of two
        // ambulances.
        generator.GenerateLevelPrefab();
        Assert.Equal(2, Named("Ambulance(").Length);
        generator.b_Track = generator.b_PowerUps = generator.b_Obstacle = generator.b_StaticObstacle = true;
        generator.b_MovingObstacle = generator.b_SaveBotProfile = true;

        generator.GenerateLevelPrefab();

        // 200 units of road at 26.7 a piece: the start piece, 8 roads, and the last piece at x 240.3.
        Assert.Equal(8, Named("Desert Road(").Length + Named("Desert Road 2(").Length);
        Assert.Equal(240.3f, Named("Desert Road Last(").Single().transform.position.x, 3);
        Assert.Equal(new[] { 30f, 60f, 90f }, Named("PowerupSet(").Select(p => p.transform.position.x).OrderBy(x => x));
        // Ambulances start at MinSpawnRange 40 and step by the gap of 60, stopping at the count of
        // 2. Exactly two exist after both passes, so the first pass's copies did not remain.
        Assert.Equal(new[] { 40f, 100f }, Named("Ambulance(").Select(p => p.transform.position.x).OrderBy(x => x));
        GameObject[] cones = Named("Cone(");
        // Seven cones matches two two-lane groups plus one three-lane group (2 × 2 + 3). All the
        // groups share x positions 30 apart, starting at 50.
        Assert.Equal(7, cones.Length);
        Assert.All(cones, c => Assert.StartsWith("SOBSLane ", c.tag));
        Assert.Equal(new[] { 50f, 80f, 110f }, cones.Select(c => c.transform.position.x).Distinct().OrderBy(x => x));
        LevelGeneratorDisplay display = generator.GetComponent<LevelGeneratorDisplay>();
        Assert.Equal(3, display.returnable.p_NumberOfPowerpsGenerated);
        Assert.Equal(Named("Truck(").Length, display.returnable.mo_FrontMovingObstacle);
        Assert.Equal(Named("Van(").Length, display.returnable.mo_BackMovingObstacle);
        Assert.True(display.returnable.mo_BackMovingObstacle > 0);
        // NumberOfTrackSegment holds the 200 units of road, not the number of pieces.
        Assert.Equal(200f, display.returnable.NumberOfTrackSegment);
        Assert.All(spawners, s => Assert.Equal(("Blaze", rival), (s.AiName, s.AICar)));
        Transform root = GameObject.Find("GeneratedLevelObject").transform;
        // Every copy is parented to the GeneratedLevelObject root; DeleteGeneratedObjects is
        // checked against that later.
        Assert.All(Clones(), c => Assert.Same(root, c.transform.parent));

        // The data path comes from an environment variable that is set only around the save and
        // load, with its Map Data folder created first. Nulling SceneDatas between the two calls
        // means the asserts see only what New_LoadData restored.
        string dataPath = Path.Combine(Path.GetTempPath(), "level-data-" + Guid.NewGuid());
        Directory.CreateDirectory(Path.Combine(dataPath, "Map Data"));
        Environment.SetEnvironmentVariable("ENGINE_DATA_PATH", dataPath);
        generator.SceneDatas = new[] { new SceneData { sceneName = SceneName.Jungle, Leveldata = new List<NewLeveldata> { new NewLeveldata { Location = "L1", returnables = display.returnable } } } };
        generator.New_SaveData();
        generator.SceneDatas = null;
        generator.New_LoadData();
        Environment.SetEnvironmentVariable("ENGINE_DATA_PATH", null);
        Directory.Delete(dataPath, true);
        Assert.Equal(SceneName.Jungle, generator.SceneDatas.Single().sceneName);
        Assert.Equal("Blaze", generator.SceneDatas[0].Leveldata[0].returnables.Ai2.Profilename);
        Assert.Equal(2, generator.SceneDatas[0].Leveldata[0].returnables.hp_AmbulanceCount);

        // Again with 80 units of road: the finish line at 106.8 now stops the static group at 110.
        Engine.Set(generator, "raceDuration", 8);
        generator.GenerateLevelPrefab();
        // 106.8 is four 26.7 pieces, against nine (240.3) for the 200-unit road.
        Assert.Equal(106.8f, Named("Desert Road Last(").Single().transform.position.x, 3);
        Assert.Equal(3, Named("PowerupSet(").Length);
        Assert.Equal(new[] { 50f, 80f }, Named("Cone(").Select(c => c.transform.position.x).Distinct().OrderBy(x => x));
        Assert.Equal(3f, display.returnable.p_NumberOfPowerpsGenerated);
        // An object tagged GeneratedLevel that this run did not create is removed as well, so
        // deletion covers tagged objects, not only clones.
        new GameObject("Earlier").tag = "GeneratedLevel";
        generator.DeleteGeneratedObjects();
        Assert.Empty(Clones());
        Assert.Null(GameObject.FindWithTag("GeneratedLevel"));
    }

    [Fact]
    public void GenerateRoadAlternatesItsTwoRoadsAlongZAndClearRoadRemovesThem()
    {
        // After two GenerateRoad calls there are still exactly totalRoadSegments (3) children, so
        // a rerun does not stack on the old road. Segments alternate A and B, 10 apart on z.
        RoadGenerator road = Build<RoadGenerator>("Road", ("desertRoad1", Engine.Prefab("A")), ("desertRoad2", Engine.Prefab("B")), ("totalRoadSegments", 3));
        road.gameObject.SetActive(true);
        road.GenerateRoad();
        road.GenerateRoad();
        Assert.Equal(new[] { "A(Clone)", "B(Clone)", "A(Clone)" }, road.transform.Cast<Transform>().Select(t => t.name));
        Assert.Equal(new[] { 0f, 10f, 20f }, road.transform.Cast<Transform>().Select(t => t.position.z));
        road.ClearRoad();
        Assert.Empty(Clones());
    }

    [Fact]
    public void BridgeTrackLaysItsPiecesEdgeToEdgeFromZeroToTrackLength()
    {
        // Every piece's origin is its centre, a sprite's usual pivot.
        GameObject Piece(string name, float width) => Engine.Prefab(name, p =>
            Engine.Child(p, "Sprite").AddComponent<SpriteRenderer>().sprite = new Sprite(name, new Vector2(width, 1)));
        Build<BridgeTrackGenerator>("Bridge", ("trackLength", 30f), ("startingTrackPrefab", Piece("Start", 10)),
            ("straightTrackPrefab", Piece("Straight", 4)), ("smallBridgePrefab", Piece("Small", 4)),
            ("bigBridgePrefab", Piece("Big", 4)), ("endingTrackPrefab", Piece("End", 8))).gameObject.SetActive(true);

        // One 0.02 s tick runs start-up and the first frame, by which time the track must be laid.
        Engine.Tick(0.02f);

        Bounds[] pieces = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Select(r => r.bounds).OrderBy(b => b.min.x).ToArray();
        // Five pieces fill the length exactly: start 10 + three pieces of 4 + end 8 = 30.
        Assert.Equal(5, pieces.Length);
        Assert.Equal(0f, pieces[0].min.x);
        // Zip pairs each piece with the one before it; equal edges mean no gaps and no overlaps.
        Assert.All(pieces.Skip(1).Zip(pieces), p => Assert.Equal(p.Second.max.x, p.First.min.x));
        Assert.Equal(30f, pieces[4].max.x);
    }
}
