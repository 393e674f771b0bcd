using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent level state: the level being played, whether its scene has loaded, its objectives
/// from the player's progress, and the race results sent to the back end.
/// </summary>
public class New_LevelManager : MonoBehaviour
{
    public static New_LevelManager Instance;
    public int levelToLoad = 1;
    /// <summary>
    /// Set when a scene has loaded; Countdown waits for it and clears it when its scene goes.
    /// </summary>
    public bool isloaded;
    public LevelDisplay CurrentLevelData;
    public string CoinReward;

    public event Action Home;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += OnSceneLoaded;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        isloaded = true;
    }

    public void ReqPlayerLevelData()
    {
        StartCoroutine(GetPlayerLevelData());
    }

    private IEnumerator GetPlayerLevelData()
    {
        GameDataManager gameData = GameDataManager.instance;
        using (UnityWebRequest www = UnityWebRequest.Get(gameData.Link.Link_PlayerProgress() + gameData.DataHolder.data.user_progress_id))
        {
            www.SetRequestHeader("Authorization", "Bearer " + gameData.GetToken());
            yield return www.SendWebRequest();
            if (www.result == UnityWebRequest.Result.Success)
            {
                CurrentLevelData = JsonUtility.FromJson<LevelDisplay>(www.downloadHandler.text);
            }
            else
            {
                Debug.LogError("Player progress not loaded: " + www.error);
            }
        }
    }

    /// <summary>
    /// Sends the finished race: the level, the race time so far and the player's rank.
    /// </summary>
    public void DataCollector()
    {
        WWWForm form = new WWWForm();
        form.AddField("user_id", GameDataManager.instance.DataHolder.data._id);
        form.AddField("level", levelToLoad);
        form.AddField("time", FindObjectOfType<Countdown>().GetCurrentTime().ToString(CultureInfo.InvariantCulture));
        form.AddField("rank", RankManager.instance != null ? RankManager.instance.playerRank : 0);
        StartCoroutine(PostResult(GameDataManager.instance.Link.Link_RaceSave(), form));
    }

    /// <summary>
    /// Sends the player's finish time for the time-attack level, which the leaderboard ranks.
    /// </summary>
    public void PostTALevelAPI()
    {
        WWWForm form = new WWWForm();
        form.AddField("user_id", GameDataManager.instance.DataHolder.data._id);
        form.AddField("level_number", GetTimeAttackLevelData.levelNumber);
        form.AddField("time", FindObjectOfType<LevelEndStatsTimeAttack>().playerFinishTime.ToString(CultureInfo.InvariantCulture));
        StartCoroutine(PostResult(ProductionDataManager.BaseUrl + "api/private/v0/save-time-attack-level", form));
    }

    private IEnumerator PostResult(string url, WWWForm form)
    {
        using (UnityWebRequest www = UnityWebRequest.Post(url, form))
        {
            www.SetRequestHeader("Authorization", "Bearer " + GameDataManager.instance.GetToken());
            yield return www.SendWebRequest();
            if (www.result == UnityWebRequest.Result.Success)
            {
                Debug.Log(www.downloadHandler.text);
            }
            else
            {
                Debug.LogError("Result not saved: " + www.error);
            }
        }
    }

    /// <summary>
    /// Leaves a paused race running again, then lets the Home listener (PauseMenu) load the Home
    /// scene, or loads it itself when nobody listens.
    /// </summary>
    public void Event_Home()
    {
        Time.timeScale = 1f;
        if (Home != null)
        {
            Home();
        }
        else
        {
            SceneManager.LoadSceneAsync("Home");
        }
    }

    public void Event_Restart()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// The coin reward is the time-attack level's reward that GetTimeAttackLevelData fetched.
    /// </summary>
    public void GetLevelEndStats()
    {
        CoinReward = GetTimeAttackLevelData.levelReward.ToString();
    }
}
