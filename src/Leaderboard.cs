/*
 * Fetches the time-attack leaderboard for the current level from the server. It fills a ten-row
 * board, plus a separate row for the signed-in player, and drives the reward pop-ups shown beside
 * the board. Start launches the request coroutine, and its parsed response goes to
 * DisplayLeaderboard. That method compares each entry's username with the one held by
 * GameDataManager to choose which row is highlighted. The reward handlers share
 * currentActiveReward to remember which single reward is open, and the common reward box is also
 * switched through the Image on the common reward's parent.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

using Newtonsoft.Json;


/// <summary>
/// One leaderboard entry. The field names match the JSON keys because JsonUtility maps values by
/// field name.
/// </summary>
[Serializable]
public class PlayerLeaderboardData
{
    public int rank;
    public string username;
    /// <summary>
    /// Best time in seconds, shown with one decimal place.
    /// </summary>
    public float best_time;
}

/// <summary>
/// Top-level response. The entries in data are shown in the order the server sends them.
/// </summary>
[Serializable]
public class LeaderboardResponse
{
    public bool success;
    public PlayerLeaderboardData[] data;
}

public class Leaderboard : MonoBehaviour
{
    /// <summary>
    /// These are parallel arrays: index i of each holds row i's rank, name and time. Row i's
    /// background Image sits on the parent of rankTexts[i].
    /// </summary>
    [SerializeField] private TextMeshProUGUI[] rankTexts;
    [SerializeField] private TextMeshProUGUI[] usernameTexts;
    [SerializeField] private TextMeshProUGUI[] timeTexts;
    /// <summary>
    /// Separate row for the current player, filled only when they are not found among the displayed
    /// rows.
    /// </summary>
    [SerializeField] private TextMeshProUGUI playerRankText;
    [SerializeField] private TextMeshProUGUI playerUsernameText;
    [SerializeField] private TextMeshProUGUI playerTimeText;
    [SerializeField] private TextMeshProUGUI remainingTimeText;
      
    [SerializeField] private GameObject legendaryReward;
    [SerializeField] private GameObject epicReward;
    [SerializeField] private GameObject rareReward;
    /// <summary>
    /// Several uncommon rewards. ShowReward toggles them together, and OnUncommonRewardButtonClick
    /// toggles them one at a time.
    /// </summary>
    [SerializeField] private GameObject[] uncommonRewards;
    [SerializeField] private GameObject commonReward;
    
    [SerializeField] private Animator legendaryAnimator;
    [SerializeField] private Animator epicAnimator;
    [SerializeField] private Animator rareAnimator;
    [SerializeField] private Animator uncommonAnimator;
    [SerializeField] private Animator commonAnimator;
    /// <summary>
    /// Read from GameDataManager on each display. Rows whose username equals it get the golden
    /// sprite.
    /// </summary>
    private string currentUsername;
     [SerializeField] private GameObject panel;
    [SerializeField] private Sprite goldenSprite;
    [SerializeField] private Sprite purpleSprite;

    /// <summary>
    /// The reward currently opened through ShowReward or OnUncommonRewardButtonClick, or null.
    /// ShowReward hides it before opening a different one.
    /// </summary>
    private GameObject currentActiveReward;
    [SerializeField] private Button nextButton;
    [SerializeField] private TextMeshProUGUI nextButtonText;
   

     /// <summary>
     /// StartCoroutine runs the coroutine only up to its first yield, the web request, so the
     /// common reward is hidden before any response can be displayed.
     /// </summary>
     void Start()
    {
          OpenLeaderboard();
          commonReward.SetActive(false);
    }
    


    public void OpenLeaderboard()
    {
        StartCoroutine(CO_OpenLeaderBoard());
    }




  

    private IEnumerator CO_OpenLeaderBoard()
    {
        // The level number goes into the URL path, so each level has its own board. The request
        // carries the stored bearer token.
        using (UnityWebRequest www = UnityWebRequest.Get(ProductionDataManager.BaseUrl + $"api/private/v0/get-leaderboard-time-attack-level/{GetTimeAttackLevelData.levelNumber}"))
{
    www.SetRequestHeader("Authorization", "Bearer " + GameDataManager.instance.GetToken());
    yield return www.SendWebRequest();
            
           

            if (www.result == UnityWebRequest.Result.Success)
            {
                if (www.responseCode == 200)
                {
                    // JsonUtility fills the serializable classes above by field name, and keys
                    // without a matching field are ignored.
                    LeaderboardResponse leaderboard = JsonUtility.FromJson<LeaderboardResponse>(www.downloadHandler.text); 

                    if (leaderboard.success)
                    {
                        DisplayLeaderboard(leaderboard);
                        Debug.Log(www.downloadHandler.text);
                    }
                    else
                    {
                        Debug.LogError("Leaderboard data not successfully retrieved.");
                    }
                }
                else
                {
                    Debug.LogError(www.error);
                }
            }
        }
    }  

    private void DisplayLeaderboard(LeaderboardResponse leaderboard)
    {

         // The expiry text arrives precomputed from GetTimeAttackLevelData. The exact string
         // "Event Expired" signals that the event is over.
         remainingTimeText.text = GetTimeAttackLevelData.formattedExpiryTime;

        if (remainingTimeText.text == "Event Expired")
    {
        // When the event has expired, the Next button shows the message itself and is disabled.
        // The countdown label is emptied so the message does not appear twice.
        nextButtonText.text = "Event Expired";
        nextButton.interactable = false; 
        remainingTimeText.text = ""; 
    }
    else
    {
        nextButtonText.text = "Next";
        nextButton.interactable = true; 
    }

// At most 10 rows are filled, and the rank, username and time arrays must each hold 10 entries
// for the loops to stay in range.
int displayLimit = Mathf.Min(10, leaderboard.data.Length);
    // Set only when the user matches one of the displayed rows. A match further down the list
    // counts as not in the top rows.
    bool userInTop10 = false;

    currentUsername = GameDataManager.instance.DataHolder.data.username;

    for (int i = 0; i < displayLimit; i++)
    {
        // Rows with any missing text field are skipped rather than causing an error.
        if (rankTexts[i] != null && usernameTexts[i] != null && timeTexts[i] != null)
        {
            rankTexts[i].text = leaderboard.data[i].rank.ToString();
            usernameTexts[i].text = leaderboard.data[i].username;
            // F1 rounds to one decimal, e.g. 42.37 becomes "42.4 sec". The decimal separator
            // follows the current culture.
            timeTexts[i].text = leaderboard.data[i].best_time.ToString("F1") + " sec";

            // Every displayed row gets a sprite on each display, so a highlight left from an
            // earlier display is replaced by purple.
            if (leaderboard.data[i].username == currentUsername)
            {
                userInTop10 = true;
                SetBoxSprite(i, goldenSprite);  
            }
            else
            {
                SetBoxSprite(i, purpleSprite); 
            }
        }
    }

    // Clears the unused rows, so a shorter list leaves no earlier entries behind.
    for (int i = displayLimit; i < 10; i++)
    {
        if (rankTexts[i] != null && usernameTexts[i] != null && timeTexts[i] != null)
        {
            rankTexts[i].text = "";
            usernameTexts[i].text = "";
            timeTexts[i].text = "";
            // A null sprite clears the background image of the emptied row.
            SetBoxSprite(i, null);
        }
    }

    if (!userInTop10)
    {
        // Searches the full list, not only the displayed rows, and stops at the first matching
        // username. If nothing matches, the player row keeps what it showed before.
        foreach (var playerData in leaderboard.data)
        {
            if (playerData.username == currentUsername)
            {
                if (playerRankText != null && playerUsernameText != null && playerTimeText != null)
                {
                    playerRankText.text = playerData.rank.ToString();
                    playerUsernameText.text = playerData.username;
                    playerTimeText.text = playerData.best_time.ToString("F1") + " sec";
                    SetPlayerBoxSprite(goldenSprite);

                    Image commonRewardBox = commonReward.GetComponentInParent<Image>();
                    if (commonRewardBox != null)
                    {
                        // The common reward box appears only for a rank above 10: rank 14 enables
                        // it and rank 7 disables it. The value compared is the server's rank, not
                        // the list position.
                        commonRewardBox.enabled = playerData.rank > 10;
                    }
                }
                break;
            }
        }
    }
    else
    {
        
        // The user is already highlighted in the table, so the separate row is blanked, and both
        // its background and the common reward box are hidden.
        if (playerRankText != null && playerUsernameText != null && playerTimeText != null)
        {
            playerRankText.text = "";
            playerUsernameText.text = "";
            playerTimeText.text = "";
            SetPlayerBoxSprite(null); 

            Image commonRewardBox = commonReward.GetComponentInParent<Image>();
            if (commonRewardBox != null)
            {
                commonRewardBox.enabled = false;
            }
        }
    }
    }




    /// <summary>
    /// Finds the row background through the hierarchy, as the Image on the parent of the row's rank
    /// text. If no Image is there, nothing changes.
    /// </summary>
    private void SetBoxSprite(int index, Sprite sprite)
    {
       
        Image boxImage = rankTexts[index].transform.parent.GetComponent<Image>();
        if (boxImage == null) return;

        boxImage.sprite = sprite;
    }

    /// <summary>
    /// Unlike SetBoxSprite, a null sprite hides the player box by disabling its Image. A non-null
    /// sprite enables it again.
    /// </summary>
    private void SetPlayerBoxSprite(Sprite sprite)
    {
        
        Image playerBoxImage = playerRankText.transform.parent.GetComponent<Image>();
        if (playerBoxImage == null) return;

        if (sprite != null)
        {
            playerBoxImage.sprite = sprite;
            playerBoxImage.enabled = true;
        }
        else
        {
            playerBoxImage.enabled = false;
        }
    }

    
  
   
    /// <summary>
    /// Refreshes the garage before its canvas is shown.
    /// </summary>
    public void OpenGarage()
    {     
        New_CanvasManager.instance.GarageUpdate();
        New_CanvasManager.instance.GarageCanvas(true);            
    }


   
    /// <summary>
    /// Toggles one reward by name, matched without regard to case, so "Epic" opens or closes
    /// epicReward. "uncommon" toggles the whole uncommon set instead, and any other name only logs
    /// a warning.
    /// </summary>
    public void ShowReward(string rewardType)
    {
        GameObject targetReward = null;
        Animator targetAnimator = null;

        switch (rewardType.ToLower())
        {
            case "legendary":
                targetReward = legendaryReward;
                targetAnimator = legendaryAnimator;
                break;

            case "epic":
                targetReward = epicReward;
                targetAnimator = epicAnimator;
                break;

            case "rare":
                targetReward = rareReward;
                targetAnimator = rareAnimator;
                break;

            case "uncommon":
                ToggleUncommonRewards();
                return;

            case "common":
                targetReward = commonReward;
                targetAnimator = commonAnimator;
                break;

            default:
                Debug.LogWarning("Invalid reward type specified.");
                return;
        }

        // Opening a different reward first hides the tracked one, so at most one single reward
        // stays open through this method.
        if (currentActiveReward != null && currentActiveReward != targetReward)
        {
            currentActiveReward.SetActive(false);
        }

        
        bool isActive = targetReward.activeSelf;
        targetReward.SetActive(!isActive); 
        // Closing the reward clears the tracking, so a later call will not try to hide it again.
        currentActiveReward = isActive ? null : targetReward;

        
        // The Show trigger fires only on opening, so closing a reward does not replay its
        // animation.
        if (!isActive && targetAnimator != null)
        {
            targetAnimator.SetTrigger("Show");
        }
    }

  
    /// <summary>
    /// Each uncommon reward flips its own state, so a mix of open and closed rewards is inverted
    /// rather than aligned. Each animator is looked up on the reward object itself.
    /// </summary>
    private void ToggleUncommonRewards()
    {
        foreach (var uncommonReward in uncommonRewards)
        {
            bool isActive = uncommonReward.activeSelf;
            uncommonReward.SetActive(!isActive);

            Animator anim = uncommonReward.GetComponent<Animator>();
            if (!isActive && anim != null)
            {
                anim.SetTrigger("Show");
            }
        }

        // Clears the tracked reward when it is an uncommon one, so the next single reward does not
        // try to close it; a single reward stays tracked.
        if (Array.IndexOf(uncommonRewards, currentActiveReward) >= 0)
        {
            currentActiveReward = null;
        }
    }
    /// <summary>
    /// Toggles a single uncommon reward chosen by button index, and out-of-range indexes are logged
    /// and ignored. It tracks the reward it opens but does not hide a reward tracked before.
    /// </summary>
    public void OnUncommonRewardButtonClick(int index)
    {
        if (index < 0 || index >= uncommonRewards.Length)
        {
            Debug.LogError("Invalid index for uncommon reward button.");
            return;
        }

        var uncommonReward = uncommonRewards[index];
        bool isActive = uncommonReward.activeSelf;

        uncommonReward.SetActive(!isActive);

        // GetComponentInParent searches the reward first and then its ancestors, so the animator
        // may sit on a parent object.
        Animator anim = uncommonReward.GetComponentInParent<Animator>();
        if (anim != null && !isActive)
        {
            anim.SetTrigger("Show");
        }

        currentActiveReward = isActive ? null : uncommonReward;
    }


   
    /// <summary>
    /// Toggles the common reward through its parent Image, the same Image DisplayLeaderboard
    /// switches by rank. Turning it on plays Show on the common reward's own Animator.
    /// </summary>
    public void OnCommonRewardBoxClick()
    {
        Image commonRewardBox = commonReward.GetComponentInParent<Image>();
        if (commonRewardBox != null)
        {
           
            bool isEnabled = commonRewardBox.enabled;
            commonRewardBox.enabled = !isEnabled;

            Animator anim = commonReward.GetComponent<Animator>();
            if (!isEnabled && anim != null)
            {
                anim.SetTrigger("Show");
            }
        }
    }
}
