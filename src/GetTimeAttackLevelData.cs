/*
 * Fetches time-attack level data and stores the result in static fields that other code reads.
 * GetLevelData records the requested level number and starts a request for every time-attack
 * level. When the response is 200, the code finds the first entry with that level number, saves
 * its reward and writes the time left before expiry into both a text element and a static string.
 * The mode selectors only save 0 or 1 under SelectedGameMode.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.Networking;
using Newtonsoft.Json;

[Serializable]
public class TimeAttackLevel
{
    public string _id;
    public string name;
    public int level_reward;
    public string winner;
    public bool is_reward_in_pol;
    public bool is_active;
    public int level_number;
    public string expiry_time;
}

[Serializable]
public class TimeAttackDataResponse
{
    public int status;
    public TimeAttackLevel[] time_attack_data;
    public string message;
}

public class GetTimeAttackLevelData : MonoBehaviour
{
    /// <summary>
    /// These statics are shared by every instance and keep their values between requests. If no
    /// level matches, the previous reward and expiry text stay in place.
    /// </summary>
    public static int levelNumber;
    public static int levelReward;
    public Leaderboard leaderboard;
    public TextMeshProUGUI remainingTimeText;
    public static string formattedExpiryTime;

    public void SelectCampaignMode()
    {
        PlayerPrefs.SetInt("SelectedGameMode", 0);
    }

    public void SelectTimeAttackMode()
    {
        PlayerPrefs.SetInt("SelectedGameMode", 1);
    }

    public void GetLevelData(int level)
    {
        // The level number is stored before the request starts, so it changes even if the fetch
        // later fails.
        levelNumber = level;
        StartCoroutine(CO_GetTimeAttackLevelData(levelNumber));
    }

    private IEnumerator CO_GetTimeAttackLevelData(int level)
    {
        string url = "https://game-api.example/api/public/v0/get-all-time-attack-level";
        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {
            yield return webRequest.SendWebRequest();
            if (webRequest.result == UnityWebRequest.Result.Success)
            {
                // A successful request with any status other than 200 is dropped without a log
                // entry.
                if (webRequest.responseCode == 200)
                {
                    string responseText = webRequest.downloadHandler.text;
                    Debug.Log(responseText);
                    ProcessLevelData(responseText, level);
                }
            }
            else
            {
                Debug.LogError("Error fetching data: " + webRequest.error);
            }
        }
    }

    private void ProcessLevelData(string jsonResponse, int level)
    {
        var response = JsonUtility.FromJson<TimeAttackDataResponse>(jsonResponse);
        foreach (var levelData in response.time_attack_data)
        {
            if (levelData.level_number == level)
            {
                levelReward = levelData.level_reward;
                Debug.Log($"Level: {levelData.name}, Reward: {levelData.level_reward}, Level Number: {levelData.level_number}");
                // RoundtripKind keeps a UTC marker in the string as UTC, so subtracting
                // DateTime.UtcNow compares like with like.
                DateTime expiryDateTime = DateTime.Parse(levelData.expiry_time, null, System.Globalization.DateTimeStyles.RoundtripKind);
                TimeSpan timeRemaining = expiryDateTime - DateTime.UtcNow;
                if (timeRemaining.TotalSeconds <= 0)
                {
                    remainingTimeText.text = "Event Expired";
                    formattedExpiryTime = remainingTimeText.text;
                }
                else
                {
                    // Only the day, hour and minute parts are shown. For example, 2 days, 3 hours
                    // and 15 minutes left gives "2D: 3hr: 15 mins", and seconds are dropped.
                    formattedExpiryTime = $"{timeRemaining.Days}D: {timeRemaining.Hours}hr: {timeRemaining.Minutes} mins";
                    // The leading space is added only to the on-screen text, not to the static
                    // copy.
                    remainingTimeText.text = " " + formattedExpiryTime;
                }
                break;
            }
        }
    }
}
