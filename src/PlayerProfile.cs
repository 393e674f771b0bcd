/*
 * Drives a persistent profile panel. It fills name, id, XP bar, level text and currencies from
 * GameDataManager's DataHolder, switches between Profile and Inbox tabs, saves a new username and
 * logs out. The first instance becomes the static instance and survives scene loads, while later
 * copies are destroyed. Saving posts the name with the stored access token, then refreshes through
 * GameDataManager and redraws after a fixed wait. Logging out clears saved PlayerPrefs keys,
 * destroys the panel and loads scene 0.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using OpenAI;


public class PlayerProfile : MonoBehaviour
{
    GameDataManager gameDataManager;

    [Header("Top Section")]
    [SerializeField] private GameObject Profile;
    [SerializeField] private GameObject Inbox;
    [SerializeField] private Button ExitButton;
    [SerializeField] private Button SaveButton;
    public TMP_Text usernameText;
    [SerializeField] private TMP_Text userIDText;
    public Image XPBar;
    public static PlayerProfile instance;

    [Header("Bottom Section")]
    public TMP_Text levelText;
    [SerializeField] private TMP_Text gemsText;
    [SerializeField] private TMP_Text coinsText;
    [SerializeField] private GameObject UserNameChangeCanvas;
    [SerializeField] private TextMeshProUGUI Txt_ProfileName;
   

    private bool isProfileActive;

    [SerializeField] private Button profileButton;
    [SerializeField] private Sprite selectedBtnSprite;
    [SerializeField] private Sprite disabledBtnSprite;

    private void Awake()
    {
        // The object is marked persistent before the duplicate check, and Init runs even on a copy
        // that is being destroyed.
        DontDestroyOnLoad(gameObject);
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        Init();
    }

    void Start()
    {
        
        if (gameDataManager == null)
        {
            gameDataManager = GameDataManager.instance;
        }
        
        DisplayPlayerDetails();
        // The image download is started before SetProfileImageDelegate is assigned.
        gameDataManager.DownloadProfileImage(gameDataManager.DataHolder.data.img_url);
        gameDataManager.SetProfileImageDelegate = SetProfileImage;
    }
    /// <summary>
    /// Both enable and disable reset the panel to the Profile tab, so it always reopens there.
    /// </summary>
    void OnEnable()
    {
        Init();
    }
    void OnDisable()
    {
        Init();
    }
    private void Init()
    {
        Inbox.SetActive(false);
        Profile.SetActive(true);
        isProfileActive = true;
        CheckProfileActive();
    }


    public void DisplayPlayerDetails()
    {
        gameDataManager = GameDataManager.instance;
        usernameText.text = gameDataManager.DataHolder.data.username;
        userIDText.text = gameDataManager.DataHolder.data.user_id;

        //Current level
        float currentxp = gameDataManager.DataHolder.data.player_profile.xp.current_xp;

        //next level
        float nextxp = gameDataManager.DataHolder.data.player_profile.xp.next_xp_reward;
        //prev level
        float prevxp = gameDataManager.DataHolder.data.player_profile.xp.previous_xp_reward;

        //progress in percentage
        float xpPercentage = (currentxp - prevxp) / (nextxp - prevxp);

        // The fill is the progress between the previous and next XP thresholds. For example, with
        // prev 100, next 200 and current 150, the fill is 50/100 = 0.5 and the level text reads
        // "150/200".
        XPBar.fillAmount = xpPercentage;
        levelText.text = currentxp.ToString() + "/" + nextxp.ToString();

        gemsText.text = gameDataManager.DataHolder.data.currency.gems.ToString();
        coinsText.text = gameDataManager.DataHolder.data.currency.coins.ToString();
    }

    void SetProfileImage(Texture2D texture)
    {

    }

    public void Clicked_Profile()
    {
        Profile.SetActive(true);
        isProfileActive = true;
        Inbox.SetActive(false);

        CheckProfileActive();
    }

    public void Clicked_Inbox()
    {
        Profile.SetActive(false);
        isProfileActive = false;
        Inbox.SetActive(true);

        CheckProfileActive();
    }
    // UI Button State
    private void CheckProfileActive()
    {
        // The profile button's sprite reflects the current tab: the selected sprite on Profile,
        // the disabled sprite on Inbox.
        if (isProfileActive == true)
        {
            profileButton.GetComponent<Image>().sprite = selectedBtnSprite;
        }
        else
        {
            profileButton.GetComponent<Image>().sprite = disabledBtnSprite;
        }
    }

    //save Username

    public void SendUserName()
    {
        Debug.Log(".........................................................Button Triggered");
        StartCoroutine(Cor_SendUserName());
    }

    public class empty
    {
        public string result;
    }

    IEnumerator Cor_SendUserName()
    {
        // Both buttons stay off until the request ends, on either branch, which stops overlapping
        // saves or leaving mid-request.
        SaveButton.interactable = false;
        ExitButton.interactable = false;
        gameDataManager = GameDataManager.instance;
        WWWForm form = new WWWForm();
        form.AddField("username", Txt_ProfileName.text);
        Debug.Log("............................................................Corutine Started");
        using UnityWebRequest webRequest = UnityWebRequest.Post(gameDataManager.Link.Link_SaveProfileImage() + gameDataManager.DataHolder.data._id, form);
        // The request is authorised with the access token from the login reply, and the URL ends
        // with the user's _id.
        webRequest.SetRequestHeader("Authorization", "Bearer " + gameDataManager.DataHolder.access_token);

        yield return webRequest.SendWebRequest();
        if (webRequest.result == UnityWebRequest.Result.Success)
        {
            Debug.Log("......Player Profile API Called Sucessfull");
            gameDataManager.UpdateProfile();
            // The wait is a fixed three seconds before DataHolder is redrawn; nothing here checks
            // whether UpdateProfile has finished.
            yield return new WaitForSeconds(3);
            DisplayPlayerDetails();
            gameDataManager.RefreshUI();
            SaveButton.interactable = true;
            ExitButton.interactable = true;
        }
        else
        {
            SaveButton.interactable = true;
            ExitButton.interactable = true;
        }
    }
    public void Logout()
    {
        // Only these five keys are removed, and other PlayerPrefs entries remain.
        PlayerPrefs.DeleteKey("Token");
        PlayerPrefs.DeleteKey("UserName");
        PlayerPrefs.DeleteKey("UserId");
        PlayerPrefs.DeleteKey("UserProgressId");
        PlayerPrefs.DeleteKey("WalletAddress");
        PlayerPrefs.Save();
        gameObject.SetActive(false);
        // Destroying the persistent object means it does not carry over into the reloaded first
        // scene.
        Destroy(gameObject);
        SceneManager.LoadScene(0);
    }
}
