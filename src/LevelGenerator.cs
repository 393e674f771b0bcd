/*
 * Builds a race level in the open scene, edit mode included, under one parent object tagged
 * "GeneratedLevel". GenerateLevelPrefab resets counters, optionally copies bot profiles onto
 * AISpawners, destroys the previous parent, then runs whichever track, power-up, obstacle and
 * health generators their b_ switches enable, and refreshes LevelGeneratorDisplay. The track sets
 * trackOffset and finishLinePosition; static obstacles are built as lane-pattern groups in
 * staticLists and then spread along x by the PositionX cursor, capped by that finish line.
 * GetValuesInReturnablevalues reports counts; New_SaveData and New_LoadData move SceneDatas to and
 * from a JSON file.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(LevelGeneratorDisplay))]
public class LevelGenerator : MonoBehaviour
{
    //Car Settings
    #region CarSettings
    [SerializeField] private CarType carType;
    [SerializeField] private CarName carName;
    [SerializeField] private CarLevel CarLevel;
    [HideInInspector] public CarStats carstat;
    [Header("Selected Prefab Car")]
    [ReadOnly]
    [SerializeField] private GameObject Car;
    public float MaxHealth;
    public float MaxSpeed;
    public float AccelerationRate;
    public float AccelerationTime;
    public float DecelerationTime;
    public float Handeling;
    private float PowerUseProbability;

    #endregion

    //Bot Settings
    #region BotSetting
    [Header("Ai Car")]
    [SerializeField] private float ObstacleDodgeProbability;
    [SerializeField] private float RocketUseProbabilty;
    [SerializeField] private float ShieldUseProbabilty;
    [SerializeField] private float GreaseUseProbabilty;
    [SerializeField] private float NitroUseProbabilty;
    [SerializeField] private float BoomUseProbabilty;
    [Space(20)]
    [Header("Generate Level")]
    [SerializeField] private AiProfile Bot1;
    [SerializeField] private AiProfile Bot2;
    [SerializeField] private AiProfile Bot3;
    public ChapterLevel selectedChapter;
    /// <summary>
    /// Its laneposition entries 0–3 supply each lane's y for moving obstacles and health pickups.
    /// </summary>
    private Lane lane;
    #endregion

    //Tracks Lanes
    #region Tracks
    [Header("Track Generation Section")]
    #region TrackVariables
    private int trackLength;
    /// <summary>
    /// carSpeed × raceDuration sets the track length, at most 30 × 240 = 7200 units; a raceDuration
    /// of 0 leaves only the start and finish pieces.
    /// </summary>
    [Range(1, 30)]
    [SerializeField] private float carSpeed;
    [Range(0, 240)]
    [SerializeField] private int raceDuration;
    private float distanceBetweenStartAndFinish = 0;
    /// <summary>
    /// The x where the next track piece goes; GenerateLevelPrefab and DeleteGeneratedObjects set it
    /// back to 0.
    /// </summary>
    private float trackOffset = 0;
    /// <summary>
    /// Set to trackOffset after the finish piece, which is the x just past the last piece.
    /// </summary>
    private float totalWidth;
    private GameObject generatedObjectsParent;
    /// <summary>
    /// The finish piece's x; TakeStaticObjFromList drops any static group whose x would reach or
    /// pass it.
    /// </summary>
    private Vector3 finishLinePosition;

    #endregion

    /// <summary>
    /// Paths relative to a Resources folder, loaded through LoadPrefab; this desert set is what
    /// GenerateTrack uses for any chapter its switch doesn't list.
    /// </summary>
    private readonly string straightTrackPrefab1Path = "Track Prefabs/Desert/Desert Road";
    private readonly string straightTrackPrefab2Path = "Track Prefabs/Desert/Desert Road 2";
    private readonly string startLinePrefabPath = "Track Prefabs/Desert/Desert Road Start";
    private readonly string finishLinePrefabPath = "Track Prefabs/Desert/Desert Road Last";

    //City 
    private readonly string cityRoadTrackPrefab = "Track Prefabs/DayCity/CityTrack";
    private readonly string cityStartPrefab = "Track Prefabs/DayCity/Start Road";
    private readonly string cityFinishPrefab = "Track Prefabs/DayCity/LastTrack";
    
    //Space
    private readonly string spaceStartRoad = "Track Prefabs/Space/Space Road Start";
    private readonly string spaceRoad = "Track Prefabs/Space/Space Road";
    private readonly string spaceLastRoad = "Track Prefabs/Space/Space Road Last";

    //Jungle
    private readonly string jungletrack1Path = "Track Prefabs/Jungle/Jungle Road 1";
    private readonly string jungletrack2Path = "Track Prefabs/Jungle/Jungle Road 2";
    private readonly string junglestartPath = "Track Prefabs/Jungle/Jungle Road Start";
    private readonly string junglefinishPath = "Track Prefabs/Jungle/Jungle Road Last";


    /// <summary>
    /// Spacing between consecutive track pieces and the divisor that turns distance into a piece
    /// count.
    /// </summary>
    private float trackSegmentWidth = 26.7f;
    /// <summary>
    /// Track pieces recorded through AddGeneratedObject; DeleteGeneratedObjects clears the list
    /// while the objects themselves go with their tagged parent.
    /// </summary>
    private List<GameObject> generatedObjects = new List<GameObject>();
    #endregion

    //Power Up Spawning
    #region Powerup
    [Header("Powerups Section")]
    public PowerUpList powerUpList;
    
    /// <summary>
    /// The PowerupSet prefab is loaded once per GeneratePowerups call and instantiated at every
    /// spawn point.
    /// </summary>
    [HideInInspector]
    public string powerupPrefabPath = "PowerUp/PowerupSet";

    public RangeGenerator PowerupObj;
    #endregion

    //Obstacle Spawning
    #region MovingObstacles
    [Header("Obstacles Section")]
    #region MovingObstaclesList
    [Space(5)]
    [Header("Moving Obstacles")]
    [SerializeField] private GameObject[] FrontMovingObstacles;
    [SerializeField] private GameObject[] BackMovingObstacles;
    /// <summary>
    /// Each range supplies the start x, the x limit, a random spawn count and the random gap
    /// between spawns for its kind of obstacle.
    /// </summary>
    [SerializeField] private RangeGenerator c_FrontMovingObs;
    [SerializeField] private RangeGenerator c_BackMovingObs;

    #endregion

    #region StaticObstaclesList

    [Space(5)]
    [Header("StaticObjects List")]
    [SerializeField] private GameObject[] StaticObstacles;
    /// <summary>
    /// Prefabs for one-lane groups; the Lane1–Lane4 flags mark which of lanes 0–3 each may fill, as
    /// StaticObstacleLaneDecider reads them.
    /// </summary>
    [SerializeField] StaticObsClass[] StaticObsArray;


    [Serializable]
    class StaticObsClass
    {
        public GameObject GO;
        public bool Lane1;
        public bool Lane2;
        public bool Lane3;
        public bool Lane4;
    }

    /// <summary>
    /// One obstacle group: Obj is the empty parent holding the group's obstacles, and Taken turns
    /// true once TakeStaticObjFromList has placed it.
    /// </summary>
    [Serializable]
    class StaticList
    {
        public Transform Obj;
        public bool Taken;
    }

    #endregion

    /// <summary>
    /// Start x, upper limit and gap sizes for spreading the static groups.
    /// </summary>
    public RangeGenerator StaticObs;

    /// <summary>
    /// How many groups GenerateObstaclesOnBulk builds per pattern size; groups later dropped past
    /// the limits still count in GetValuesInReturnablevalues.
    /// </summary>
    [Header("MultiLaneSpawning")]
    [SerializeField] private int OneLaneSpawnCount;
    [SerializeField] private int TwoLaneSpawnCount;
    [SerializeField] private int ThreeLaneSpawnCount;

    /// <summary>
    /// How many lanes a static group blocks.
    /// </summary>
    enum LaneType
    {
        ONE, TWO, THREE
    }

    #endregion

    //Health Pickup
    #region Health
    [Header("Health Pickup Section")]
    [SerializeField] private GameObject ambulance;
    [SerializeField] private RangeGenerator ambulanceObjects;
    /// <summary>
    /// A number of attempts: GenerateHealthPickup places nothing more once its cursor passes
    /// ambulanceObjects.MaxSpawnRange.
    /// </summary>
    [SerializeField] private int ambulanceCount;

    #endregion


    /// <summary>
    /// Lane-pattern tags that the two-argument StaticObjectInstentiating puts on its obstacle;
    /// NPCCar steers to the lane a tag names.
    /// </summary>
    private readonly string Lane0 = "SOBSLane 0";
    private readonly string Lane1 = "SOBSLane 1";
    private readonly string Lane2 = "SOBSLane 2";
    private readonly string Lane3 = "SOBSLane 3";


    /// <summary>
    /// The last JSON text written by New_SaveData or read by New_LoadData.
    /// </summary>
    private string str_SceneData;
    public SceneData[] SceneDatas;
    private int levelCounter;

    // different reterivable datas
    private int powerupsGenerated;

    private List<StaticList> staticLists = new List<StaticList>();
    /// <summary>
    /// Cursor for static groups; DeleteStaticObstacles and GenerateStaticObstacles set it to
    /// StaticObs.MinSpawnRange and each placement adds a gap. Methods with a local PositionX leave
    /// it untouched.
    /// </summary>
    private float PositionX;
    /// <summary>
    /// Stops the placement loop in GenerateStaticObstacles; DeleteStaticObstacles clears it.
    /// </summary>
    private bool allStaticGroupsTaken;
    /// <summary>
    /// Moving obstacles actually placed in the current run; ResetInitials zeroes both.
    /// </summary>
    private int FrontMovingObsCount;
    private int BackMovingObsCount;

    /// <summary>
    /// Lays the chapter's start piece, enough road pieces for carSpeed × raceDuration units, and the
    /// last piece, whose position is the finish line's.
    /// </summary>
    private void GenerateTrack()
    {
        string[] roads = { straightTrackPrefab1Path, straightTrackPrefab2Path };
        string start = startLinePrefabPath;
        string finish = finishLinePrefabPath;
        // Any chapter not listed below keeps the two desert road paths and the desert start and
        // finish.
        switch (selectedChapter)
        {
            case ChapterLevel.DayCity:
                roads = new[] { cityRoadTrackPrefab };
                start = cityStartPrefab;
                finish = cityFinishPrefab;
                break;

            case ChapterLevel.Space:
                roads = new[] { spaceRoad };
                start = spaceStartRoad;
                finish = spaceLastRoad;
                break;

            case ChapterLevel.Jungle:
                roads = new[] { jungletrack1Path, jungletrack2Path };
                start = junglestartPath;
                finish = junglefinishPath;
                break;
        }

        distanceBetweenStartAndFinish = carSpeed * raceDuration;
        // Example: carSpeed 10 and raceDuration 120 give 1200 units; 1200 / 26.7 ≈ 44.94, rounded
        // up to 45 road pieces, so the road covers at least the full distance.
        trackLength = Mathf.CeilToInt(distanceBetweenStartAndFinish / trackSegmentWidth);
        // With trackOffset at 0 the start piece sits at x 0 and each later piece 26.7 further on.
        PlaceTrackPiece(start);
        for (int i = 0; i < trackLength; i++)
        {
            // i % roads.Length alternates two-road chapters (even i first path, odd i second) and
            // repeats a single road otherwise.
            PlaceTrackPiece(roads[i % roads.Length]);
        }
        // Taken before the finish piece advances trackOffset, so it is the finish piece's own x:
        // 46 × 26.7 = 1228.2 in the example.
        finishLinePosition = new Vector3(trackOffset, 0);
        PlaceTrackPiece(finish);
        // In the example 47 × 26.7 = 1254.9.
        totalWidth = trackOffset;
    }

    private void PlaceTrackPiece(string path)
    {
        // Pieces sit at y 0, unrotated, under the current parent, so destroying that parent
        // removes them.
        GameObject piece = Instantiate(LoadPrefab(path), new Vector3(trackOffset, 0), Quaternion.identity, generatedObjectsParent.transform);
        AddGeneratedObject(piece);
        trackOffset += trackSegmentWidth;
    }
    private void GeneratePowerups()
    {
        // This local shadows the PositionX field, so power-ups don't move the static-obstacle
        // cursor.
        float PositionX = PowerupObj.MinSpawnRange;
        GameObject powerupSet = LoadPrefab(powerupPrefabPath);
        // MaxSpawnCount is an upper bound: the gap is added only after a spawn, so once PositionX
        // passes MaxSpawnRange the remaining iterations place nothing, and powerupsGenerated
        // counts only the sets placed.
        for (int i = 0; i < PowerupObj.MaxSpawnCount; i++)
        {
            if (PositionX <= PowerupObj.MaxSpawnRange)
            {
                Vector2 pos = new Vector2(PositionX, 0);
                Instantiate(powerupSet, pos, Quaternion.identity, generatedObjectsParent.transform);
                powerupsGenerated++;
                PositionX += PowerupObj.RandomGap();
            }


        }
    }

    /// <summary>
    /// Looks up the Lane once and caches it, because the moving-obstacle generators index
    /// lane.laneposition directly; GenerateHealthPickup looks it up the same way.
    /// </summary>
    private void GenerateObstacles()
    {
        if (lane == null)
        {
            lane = FindObjectOfType<Lane>();
        }
        if (b_StaticObstacle) GenerateStaticObstacles();
        if (b_MovingObstacle)
        {
            GenerateFrontMovingObs();
            GenerateBackMovingObs();
        }
    }

    private void GenerateFrontMovingObs()
    {
        float PositionX = c_FrontMovingObs.MinSpawnRange;
        // Unlike power-ups, the count is drawn at random on each call.
        int spawnCount = c_FrontMovingObs.RandomSpawnCount();
        for (int i = 0; i < spawnCount; i++)
        {

            if (PositionX <= c_FrontMovingObs.MaxSpawnRange)
            {

                // Integer Random.Range excludes its upper bound, so this picks lane 0–3 and
                // lane.laneposition needs at least four entries.
                int spawn = UnityEngine.Random.Range(0, 4);
                float PositionY = lane.laneposition[spawn].transform.position.y;

                // Any prefab of the front list may go on any lane.
                GameObject obs = FrontMovingObstacles[UnityEngine.Random.Range(0, FrontMovingObstacles.Length)];
                Vector2 pos = new Vector2(PositionX, PositionY);
                Instantiate(obs, pos, Quaternion.identity, generatedObjectsParent.transform);
                FrontMovingObsCount++;

                PositionX += c_FrontMovingObs.RandomGap();
            }
        }


    }
    private void GenerateBackMovingObs()
    {
        float PositionX = c_BackMovingObs.MinSpawnRange;
        int spawnCount = c_BackMovingObs.RandomSpawnCount();
        for (int i = 0; i < spawnCount; i++)
        {
            // The lane is drawn before the range check, so a draw happens even on iterations that
            // place nothing.
            int spawn = UnityEngine.Random.Range(0, 4);
            float PositionY = lane.laneposition[spawn].transform.position.y;

            if (PositionX <= c_BackMovingObs.MaxSpawnRange)
            {
                GameObject obs = BackMovingObstacles[UnityEngine.Random.Range(0, BackMovingObstacles.Length)];
                Vector2 pos = new Vector2(PositionX, PositionY);
                Instantiate(obs, pos, Quaternion.identity, generatedObjectsParent.transform);
                BackMovingObsCount++;
                PositionX += c_BackMovingObs.RandomGap();
            }

        }
    }

    private void GenerateStaticObstacles()
    {
        Debug.Log("Static Obstacles generated");
        // Removes groups from an earlier run and resets PositionX and allStaticGroupsTaken, which
        // the loop below needs in order to start fresh.
        DeleteStaticObstacles();


        // All groups are built at x 0 and only spread out by the loop; their order in staticLists
        // doesn't matter because picks are random.
        if (OneLaneSpawnCount > 0) GenerateObstaclesOnBulk(LaneType.ONE, OneLaneSpawnCount);
        if (TwoLaneSpawnCount > 0) GenerateObstaclesOnBulk(LaneType.TWO, TwoLaneSpawnCount);
        if (ThreeLaneSpawnCount > 0) GenerateObstaclesOnBulk(LaneType.THREE, ThreeLaneSpawnCount);

        // With an empty list there is nothing to pick and allStaticGroupsTaken would never be set.
        if (staticLists.Count > 0)
        {
            PositionX = StaticObs.MinSpawnRange;
            // Ends only when TakeStaticObjFromList sets allStaticGroupsTaken, so the list must
            // eventually contain no untaken groups. That happens once groups are either placed or
            // removed for falling past the limits.
            while (!allStaticGroupsTaken)
            {
                TakeStaticObjFromList();
            }

        }
    }
    private void TakeStaticObjFromList() //Recurrsive method
    {
        // An already placed group makes the method call itself for a new draw; that ends because
        // the caller only calls it while an untaken group remains.
        int index = UnityEngine.Random.Range(0, staticLists.Count);

        if (!staticLists[index].Taken)
        {
            // The gap is added before the check, so the first group lands one gap past
            // MinSpawnRange: a minimum of 50 and a gap of 30 put it at x 80.
            PositionX += StaticObs.RandomGap();
            // Both limits apply; finishLinePosition is set by GenerateTrack.
            if (PositionX < finishLinePosition.x && PositionX < StaticObs.MaxSpawnRange)
            {
                // Keeps the parent's y, and the children move with it, so each obstacle stays in
                // its own lane.
                Vector2 pos = new Vector2(PositionX, staticLists[index].Obj.position.y);
                staticLists[index].Obj.position = pos;
                // Children move under generatedObjectsParent before the empty parent is destroyed,
                // so the obstacles survive.
                while (staticLists[index].Obj.childCount > 0)
                {
                    staticLists[index].Obj.GetChild(0).SetParent(generatedObjectsParent.transform);
                }
                DestroyImmediate(staticLists[index].Obj.gameObject);
                // The entry stays in the list with a destroyed Obj, which DeleteStaticObstacles
                // later skips.
                staticLists[index].Taken = true;
            }
            else
            {

                // PositionX is not rolled back, so once it passes a limit every later pick of an
                // untaken group lands here too and the remaining groups are all removed.
                DestroyImmediate(staticLists[index].Obj.gameObject);
                staticLists.RemoveAt(index);
            }
        }
        else
        {
            TakeStaticObjFromList();
        }

        // Counted after every pick, so the loop in GenerateStaticObstacles ends once no untaken
        // group is left.
        int count = 0;
        foreach (var item in staticLists)
        {
            if (!item.Taken)
            {
                count++;
            }
        }

        if (count == 0)
        {
            allStaticGroupsTaken = true;
        }
    }

    private void GenerateObstaclesOnBulk(LaneType laneType, int SpawningObstacleCount)
    {
        Transform child = null;
        Transform child1 = null;
        Transform child2 = null;

        for (int i = 0; i < SpawningObstacleCount; i++)
        {
            if (laneType == LaneType.ONE)
            {
                // A one-lane group picks lane 0–3 and a prefab whose flag allows that lane; it
                // gets no lane tag.
                switch (UnityEngine.Random.Range(0, 4))
                {
                    case 0:
                        child = StaticObjectInstentiating(0);
                        break;

                    case 1:
                        child = StaticObjectInstentiating(1);
                        break;

                    case 2:
                        child = StaticObjectInstentiating(2);
                        break;

                    case 3:
                        child = StaticObjectInstentiating(3);
                        break;
                    default:
                        break;
                }
                if (child != null)
                {
                    // An empty parent at the obstacle's position lets TakeStaticObjFromList move
                    // the group as one unit.
                    Transform parent = new GameObject().transform;
                    parent.position = child.position;
                    parent.transform.SetParent(generatedObjectsParent.transform);
                    child.transform.SetParent(parent);

                    staticLists.Add(new StaticList { Obj = parent });
                }

            }
            if (laneType == LaneType.TWO)
            {
                // Six patterns, three lane pairs each in two orders: lanes 0 and 1 with the Lane2
                // tag, lanes 1 and 2 with Lane0 and Lane3 per obstacle, lanes 2 and 3 with Lane1.
                // Each tag names an open lane next to the blocked ones.
                switch (UnityEngine.Random.Range(0, 6))
                {
                    case 0:
                        child = StaticObjectInstentiating(0, Lane2);
                        child1 = StaticObjectInstentiating(1, Lane2);
                        break;
                    case 1:
                        child = StaticObjectInstentiating(1, Lane2);
                        child1 = StaticObjectInstentiating(0, Lane2);
                        break;
                    case 2:

                        child = StaticObjectInstentiating(1, Lane0);
                        child1 = StaticObjectInstentiating(2, Lane3);
                        break;
                    case 3:
                        child = StaticObjectInstentiating(2, Lane3);
                        child1 = StaticObjectInstentiating(1, Lane0);
                        break;

                    case 4:
                        child = StaticObjectInstentiating(2, Lane1);
                        child1 = StaticObjectInstentiating(3, Lane1);
                        break;

                    case 5:
                        child = StaticObjectInstentiating(3, Lane1);
                        child1 = StaticObjectInstentiating(2, Lane1);
                        break;

                    default:
                        break;
                }

                if (child != null && child1 != null)
                {
                    Transform parent = new GameObject().transform;
                    // The parent takes child1's position, so the two orders of a pair differ in
                    // which lane's y the group keeps.
                    parent.position = child1.position;
                    parent.transform.SetParent(generatedObjectsParent.transform);
                    child.transform.SetParent(parent);
                    child1.transform.SetParent(parent);

                    staticLists.Add(new StaticList { Obj = parent });

                }
            }
            if (laneType == LaneType.THREE)
            {
                // Blocks lanes 0–2 with the Lane3 tag or lanes 1–3 with the Lane0 tag, leaving a
                // single open lane, the one the tag names.
                switch (UnityEngine.Random.Range(0, 2))
                {
                    case 0:
                        child = StaticObjectInstentiating(0, Lane3);
                        child1 = StaticObjectInstentiating(1, Lane3);
                        child2 = StaticObjectInstentiating(2, Lane3);
                        break;

                    case 1:
                        child = StaticObjectInstentiating(1, Lane0);
                        child1 = StaticObjectInstentiating(2, Lane0);
                        child2 = StaticObjectInstentiating(3, Lane0);
                        break;

                    default:
                        break;
                }

                if (child != null && child1 != null && child2 != null)
                {
                    Transform parent = new GameObject().transform;
                    parent.position = child1.position;
                    parent.transform.SetParent(generatedObjectsParent.transform);
                    child.transform.SetParent(parent);
                    child1.transform.SetParent(parent);
                    child2.transform.SetParent(parent);

                    staticLists.Add(new StaticList { Obj = parent });
                }

            }
        }

    }

    private Transform StaticObjectInstentiating(int spawn)
    {
        Lane lane = FindObjectOfType<Lane>();
        float PositionY = lane.laneposition[spawn].transform.position.y;

        // Spawned at x 0 with no parent; the caller groups it and TakeStaticObjFromList later sets
        // its x.
        Vector2 pos = new Vector2(0, PositionY);

        return Instantiate(StaticObstacleLaneDecider(spawn), pos, Quaternion.identity).transform;
    }

    private GameObject StaticObstacleLaneDecider(int spawn)
    {
        // Redraws by recursion until an entry's flag allows the lane, with lane index 0–3 mapping
        // to flags Lane1–Lane4; StaticObsArray needs an entry allowing each lane used, and only
        // indices 0–3 can produce a result.
        int rand = UnityEngine.Random.Range(0, StaticObsArray.Length);
        switch (spawn)
        {
            case 0:
                if (StaticObsArray[rand].Lane1) { return StaticObsArray[rand].GO; }
                break;

            case 1:
                if (StaticObsArray[rand].Lane2) { return StaticObsArray[rand].GO; }
                break;

            case 2:
                if (StaticObsArray[rand].Lane3) { return StaticObsArray[rand].GO; }
                break;

            case 3:
                if (StaticObsArray[rand].Lane4) { return StaticObsArray[rand].GO; }
                break;
        }

        return StaticObstacleLaneDecider(spawn);
    }

    private Transform StaticObjectInstentiating(int spawn, string Tag)
    {
        Lane lane = FindObjectOfType<Lane>();
        float PositionY = lane.laneposition[spawn].transform.position.y;

        Vector2 pos = new Vector2(0, PositionY);
        // Any prefab from StaticObstacles, whatever the lane flags in StaticObsArray say.
        GameObject obs = Instantiate(StaticObstacles[UnityEngine.Random.Range(0, StaticObstacles.Length)], pos, Quaternion.identity);
        // Unity throws when assigning a tag the project doesn't define, so all four SOBSLane tags
        // must exist.
        obs.tag = Tag;
        return obs.transform;
    }



    private void GenerateHealthPickup()
    {
        if (lane == null)
        {
            lane = FindObjectOfType<Lane>();
        }
        // Same scheme as the moving obstacles: one random lane per attempt, and nothing placed
        // once PositionX passes MaxSpawnRange.
        float PositionX = ambulanceObjects.MinSpawnRange;
        for (int i = 0; i < ambulanceCount; i++)
        {
            int spawn = UnityEngine.Random.Range(0, 4);
            float PositionY = lane.laneposition[spawn].transform.position.y;

            if (PositionX <= ambulanceObjects.MaxSpawnRange)
            {
                Vector2 pos = new Vector2(PositionX, PositionY);
                Instantiate(ambulance, pos, Quaternion.identity, generatedObjectsParent.transform);
                PositionX += ambulanceObjects.RandomGap();
            }
        }
    }

    private GameObject LoadPrefab(string path)
    {
        // Resources.Load yields null for a missing asset; that is logged and the null goes back to
        // the caller.
        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null)
        {
            Debug.LogError("Failed to load prefab from Resources: " + path);
        }
        return prefab;
    }

    /// <summary>
    /// Zeroes the counters GetValuesInReturnablevalues reports, so they describe only the newest
    /// generation.
    /// </summary>
    private void ResetInitials()
    {

        powerupsGenerated = 0;
        FrontMovingObsCount = 0;
        BackMovingObsCount = 0;
    }


    public void GenerateLevelPrefab()
    {
        ResetInitials();
        SaveBotProfile();
        // New track pieces start again at x 0.
        trackOffset = 0;
        // Only the parent this instance created is destroyed here; other objects tagged
        // GeneratedLevel are removed by DeleteGeneratedObjects.
        if (generatedObjectsParent != null)
        {
            // Resets the static-group list and cursor; destroying the parent then removes
            // everything under it.
            DeleteStaticObstacles();
            DestroyImmediate(generatedObjectsParent);
        }

        CreateGeneratedObjectsParent();

        // Order matters: static groups are capped by finishLinePosition, which GenerateTrack sets,
        // so with b_Track off the value from an earlier track run, or 0, applies.
        if (b_Track) GenerateTrack();
        if (b_PowerUps) GeneratePowerups();
        if (b_Obstacle) GenerateObstacles();
        if (b_HealthPicups) GenerateHealthPickup();

        UpdateLevelGeneratorDisplay();
    }


    private void UpdateLevelGeneratorDisplay()
    {
        LevelGeneratorDisplay levelGeneratorDisplay = FindAnyObjectByType<LevelGeneratorDisplay>();
        if (levelGeneratorDisplay != null)
        {
            levelGeneratorDisplay.UpdateButton();
        }
    }
    [Header("Generative")]

    #region Generative switch 
    public bool b_Track;
    public bool b_PowerUps;
    public bool b_Obstacle;
    public bool b_StaticObstacle;
    public bool b_MovingObstacle;
    public bool b_SaveBotProfile;
    public bool b_HealthPicups;
    #endregion

    public AISpawner[] aiSpawners;

    public void SaveBotProfile()
    {
        aiSpawners = null;
        // Refreshed on every call, even with b_SaveBotProfile off, so the public array lists the
        // scene's current spawners.
        aiSpawners = FindObjectsOfType<AISpawner>();

        if (!b_SaveBotProfile) { return; }
        // Bots go to as many of the first three spawners as the scene has. FindObjectsOfType order
        // is not guaranteed, so which bot gets which spawner can vary.
        if (aiSpawners != null)
        {
            if (aiSpawners.Length > 0)
                AssignAi(aiSpawners[0], Bot1);
            if (aiSpawners.Length > 1)
                AssignAi(aiSpawners[1], Bot2);
            if (aiSpawners.Length > 2)
                AssignAi(aiSpawners[2], Bot3);
        }
    }

    private void AssignAi(AISpawner aISpawner, AiProfile aiProfile)
    {
        aISpawner.Aicarlevel = aiProfile.carLevel;

        aISpawner.carName = aiProfile.carName;

        aISpawner.AiName = aiProfile.Profilename;

        aISpawner.LaneswitchProbabilty = aiProfile.LaneswitchProbabilty;


        aISpawner.RocketDodgeProbabilty = aiProfile.RocketDodgeProbabilty;
        aISpawner.BombDodgeProbabilty = aiProfile.BombDodgeProbabilty;
        aISpawner.OilDodgeProbabilty = aiProfile.OilDodgeProbabilty;
        aISpawner.NpcDodgeProbabilty = aiProfile.NpcDodgeProbabilty;
        aISpawner.Ai_PlayerDodgeProbabilty = aiProfile.Ai_PlayerDodgeProbabilty;
        aISpawner.powerUseProbablity = aiProfile.powerUseProbablity;

        // Must follow the carName assignment, since the car prefab is chosen by that name.
        AiCarFinderWithNameEnum(aISpawner.carName, aISpawner);
    }

    private SpawnManager SpawnManager => FindObjectOfType<SpawnManager>();

    private void AiCarFinderWithNameEnum(CarName carName, AISpawner aISpawner)
    {
        // Every entry is scanned and the last match wins; with no match AICar keeps its previous
        // value. SpawnManager is searched for anew on each access.
        foreach (var item in SpawnManager.AiList)
        {
            if (item.CarName == carName)
            {
                aISpawner.AICar = item.carObj;
            }
        }
    }
    private ReturnableValues Returnable = new ReturnableValues();
    /// <summary>
    /// Fills and returns the same ReturnableValues instance each time, so LevelGeneratorDisplay's
    /// reference shows later updates too.
    /// </summary>
    public ReturnableValues GetValuesInReturnablevalues()
    {
        Returnable.Ai1 = Bot1;
        Returnable.Ai2 = Bot2;
        Returnable.Ai3 = Bot3;
        // Receives the distance carSpeed × raceDuration, not a piece count: 1200 in the
        // GenerateTrack example.
        Returnable.NumberOfTrackSegment = distanceBetweenStartAndFinish;
        Returnable.p_NumberOfPowerpsGenerated = powerupsGenerated;
        Returnable.mo_FrontMovingObstacle = FrontMovingObsCount;
        Returnable.mo_BackMovingObstacle = BackMovingObsCount;
        // Sums the front and back counts, which ResetInitials sets back to 0.
        Returnable.mo_NumberOfMovingObstaclesGenerated = FrontMovingObsCount + BackMovingObsCount;
        // Static counts are the configured requests, including groups later dropped past the
        // limits; the ambulance count is likewise the configured number of attempts.
        Returnable.so_OneLaneSpawnCount = OneLaneSpawnCount;
        Returnable.so_TwoLaneSpawnCount = TwoLaneSpawnCount;
        Returnable.so_ThreeLaneSpawnCount = ThreeLaneSpawnCount;
        Returnable.so_TotalStaticObstacles = OneLaneSpawnCount + TwoLaneSpawnCount + ThreeLaneSpawnCount;
        Returnable.hp_AmbulanceCount = ambulanceCount;

        return Returnable;
    }

    public void AddGeneratedObject(GameObject obj)
    {
        generatedObjects.Add(obj);
    }

    private void DeleteStaticObstacles()
    {
        // Resets the placement state even when nothing is listed, so the next
        // GenerateStaticObstacles starts at MinSpawnRange.
        allStaticGroupsTaken = false;
        PositionX = StaticObs.MinSpawnRange;
        if (staticLists == null) return;

        if (staticLists.Count > 0)
        {
            foreach (var item in staticLists)
            {
                // Placed groups hold an already destroyed Obj, which Unity's overloaded null check
                // treats as null, so they are skipped.
                if (item.Obj != null)
                {
                    DestroyImmediate(item.Obj.gameObject);
                }
            }
            staticLists.Clear();
        }
        staticLists.Clear();

    }

    public void DeleteGeneratedObjects()
    {
        DeleteStaticObstacles();
        trackOffset = 0;
        // Clears only the list; the objects go with the tagged parents destroyed below.
        this.generatedObjects.Clear();

        // Finds every active object tagged GeneratedLevel, including parents from earlier runs
        // that this instance no longer references.
        GameObject[] generatedObjects = GameObject.FindGameObjectsWithTag("GeneratedLevel");
        if (generatedObjects != null)
        {
            foreach (GameObject parent in generatedObjects)
            {
                DestroyImmediate(parent);
            }
        }
    }


    private void CreateGeneratedObjectsParent()
    {
        // The tag is how DeleteGeneratedObjects finds it, so it must be defined in the project.
        generatedObjectsParent = new GameObject("GeneratedLevelObject")
        {
            tag = "GeneratedLevel"
        };
        generatedObjectsParent.transform.position = Vector3.zero;
    }

    public void New_SaveData()
    {
        Debug.Log("Saving data");
        // Application.dataPath is the Assets folder in the editor; the Map Data folder must
        // already exist or WriteAllText throws.
        string path = Application.dataPath + "/Map Data/New_SaveData.json";

        // JsonUtility can't serialize a top-level array, so JsonHelper wraps it in an object with
        // an Items field.
        str_SceneData = JsonHelper.ToJson(SceneDatas, true);

        System.IO.File.WriteAllText(path, str_SceneData);
    }
    public void New_LoadData()
    {
        Debug.Log("Loading data");
        string path = Application.dataPath + "/Map Data/New_SaveData.json";
        str_SceneData = System.IO.File.ReadAllText(path);
        // Replaces SceneDatas with the file's contents; a missing file makes ReadAllText throw.
        SceneDatas = JsonHelper.FromJson<SceneData>(str_SceneData);

    }
}

/// <summary>
/// Snapshot of one generation's bots, settings and counts, filled by GetValuesInReturnablevalues.
/// </summary>
[Serializable]
public class ReturnableValues
{
    public AiProfile Ai1;
    public AiProfile Ai2;
    public AiProfile Ai3;

    public float NumberOfTrackSegment;

    public float p_NumberOfPowerpsGenerated;

    public float mo_NumberOfMovingObstaclesGenerated;
    public int mo_FrontMovingObstacle;
    public int mo_BackMovingObstacle;

    public int so_TotalStaticObstacles;
    public int so_OneLaneSpawnCount;
    public int so_TwoLaneSpawnCount;
    public int so_ThreeLaneSpawnCount;

    public int hp_AmbulanceCount;
}

[Serializable]
public class NewLeveldata
{
    public string Location;
    public string str_Json;
    public ReturnableValues returnables;
}
[Serializable]
public class SceneData
{
    public SceneName sceneName;
    public List<NewLeveldata> Leveldata;
}

public static class JsonHelper
{

    public static T[] FromJson<T>(string json)
    {
        // The JSON's top-level key must be Items, the wrapper's field name.
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
        return wrapper.Items;
    }
    public static string ToJson<T>(T[] array)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.Items = array;

        return JsonUtility.ToJson(wrapper);
    }

    public static string ToJson<T>(T[] array, bool prettyPrint)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.Items = array;

        return JsonUtility.ToJson(wrapper, prettyPrint);
    }
    [System.Serializable]
    private class Wrapper<T>
    {
        public T[] Items;
    }
}
