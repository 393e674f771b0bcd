/*
 * Fetches the player's reward records with the stored bearer token when the object starts, and
 * keeps the id, currency amounts and claimed flag of the first record. It writes that record's
 * description into notificationText and shows the red dot only while the reward is unclaimed. The
 * getters return stored state, so before the request finishes, or when it fails, they give null,
 * false or (0, 0).
 */
using UnityEngine;
using UnityEngine.Networking;
using TMPro;
using Newtonsoft.Json.Linq;
using System.Collections;

public class RewardClaimCheck : MonoBehaviour
{
    public TextMeshProUGUI notificationText;
    private string rewardId; 
    public GameObject redDot; 
    private JObject rewardDetails; 
    private bool isClaimed; 

    private void Start()
    {
        ViewClaimedReward();
    }

    public void ViewClaimedReward()
    {
        StartCoroutine(CO_ViewClaimedReward());
    }

    IEnumerator CO_ViewClaimedReward()
    {
        string url = ProductionDataManager.BaseUrl + "api/private/v0/view-my-reward-details";
        using (UnityWebRequest www = UnityWebRequest.Get(url))
{
    www.SetRequestHeader("Authorization", "Bearer " + GameDataManager.instance.GetToken());
    yield return www.SendWebRequest();
            

            // Any other outcome, including a non-200 success code, leaves the stored values
            // untouched.
            if (www.result == UnityWebRequest.Result.Success && www.responseCode == 200)
            {
                string jsonResponse = www.downloadHandler.text;
                Debug.Log(jsonResponse);

                JObject jsonObj = JObject.Parse(jsonResponse);
                JToken records = jsonObj["rewards_claimed_records"];
                // Only the first element of rewards_claimed_records is used. A missing or empty
                // array leaves all stored values unchanged.
                JToken latestRecord = records != null && records.HasValues ? records[0] : null;

                if (latestRecord != null)
                {
                    string description = latestRecord["reward_id"]?["reward_info"]?["description"]?.ToString();
                    rewardId = latestRecord["reward_id"]?["_id"]?.ToString();
                    // If currency is absent or not a JSON object this is null, and
                    // GetRewardDetails then returns (0, 0).
                    rewardDetails = latestRecord["reward_id"]?["rewards"]?["currency"] as JObject; // Store the reward details
                    if (description != null)
                    {
                        notificationText.text = description;
                    }

                    // A missing status counts as claimed, which keeps the red dot hidden.
                    isClaimed = latestRecord["has_reward_claimed_status"]?.ToObject<bool>() ?? true;
                    if (redDot != null)
                    {
                        redDot.SetActive(!isClaimed);
                    }
                    else
                    {
                        Debug.LogWarning("Red dot GameObject is not assigned.");
                    }
                }
                else
                {
                    Debug.LogWarning("No reward records found in the JSON response.");
                }
            }
        }
    }

    public string GetRewardId()
    {
        return rewardId;
    }

    public (int coins, int gems) GetRewardDetails(string rewardId)
    {
        // Amounts are returned only for the id loaded last. A currency object with coins 50 and no
        // gems gives (50, 0), because a missing key reads as 0.
        if (rewardDetails != null && rewardId == this.rewardId)
        {
            int coins = rewardDetails["coins"]?.ToObject<int>() ?? 0;
            int gems = rewardDetails["gems"]?.ToObject<int>() ?? 0;
            return (coins, gems);
        }

        return (0, 0); 
    }

    public bool IsRewardClaimed()
    {
        return isClaimed;
    }
}
