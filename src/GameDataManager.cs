/*
 * Restores a saved player session from PlayerPrefs and runs the authenticated web requests for
 * profile, NFT cars, fuel and avatar changes. Awake keeps one persistent instance and loads the
 * saved credentials, then starts the level, profile and car requests. Every request is a coroutine
 * that sends a bearer header read from the PlayerPrefs "Token" key, so the token PlayerDataReq
 * saves is the one later calls use. Profile fetches replace DataHolder and raise OnRefreshUi. Car
 * fetches replace nftCars, set Loaded, and may ask SpawnManager for the player's cars.
 */
using System;
using System.Collections;
using Microsoft.IdentityModel.Tokens;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameDataManager : MonoBehaviour
{
    /// <summary>
    /// Signature of OnRefreshUi, which GetUserData raises with no arguments after every profile
    /// request.
    /// </summary>
    public delegate void RefreshUi();

    public delegate void SetProfileImageCallback(Texture2D texture);

    public SetProfileImageCallback SetProfileImageDelegate;

    /// <summary>
    /// Server profile wrapper holding data, access_token and status; GetUserData swaps in a new
    /// object on each successful response, so code that kept the old reference does not see the
    /// change.
    /// </summary>
    public PlayerData_Req DataHolder;

    public Avtar[] avtars;
    /// <summary>
    /// Set by the first Awake and never cleared here; other components reach this manager through
    /// it.
    /// </summary>
    public static GameDataManager instance;
    /// <summary>
    /// Raw JSON of the latest successful NFT car response, serialized so it shows in the Inspector.
    /// </summary>
    [SerializeField] private string res;

    /// <summary>
    /// Created empty up front so nftCars itself is not null before any car response arrives; each
    /// 200 car response replaces it.
    /// </summary>
    public NftCars nftCars = new NftCars();
    public LinkContainer Link;
    /// <summary>
    /// Set only by the garage fetch, before its null checks, so it can be true even when parsing
    /// found no car list.
    /// </summary>
    public bool CarDataLoaded;
    /// <summary>
    /// Set by every 200 car response on any of the three car paths.
    /// </summary>
    public bool Loaded;

    /// <summary>
    /// Written by SetToken and PlayerDataReq, but requests take their token from PlayerPrefs
    /// through GetToken, not from this field.
    /// </summary>
    private string AccessToken;
    private Avtar Avtar;

    private void Awake()
    {
        // The first instance survives scene loads and restores credentials; any later copy
        // destroys its own GameObject.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            LoadUserCredentials();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        // With "Loaded" set, the restore runs here as well as in Awake, so its level, profile and
        // car requests are started twice.
        if (PlayerPrefs.GetInt("Loaded") == 1)
        {
            LoadUserCredentials();
        }
        else
        {
            Debug.LogError("Data not loaded. Check PlayerPrefs.");
        }
    }

    private void LoadUserCredentials()
    {
        // In this class only PlayerDataReq writes "Loaded" as 1; without it nothing is restored.
        if (PlayerPrefs.GetInt("Loaded") == 1)
        {
            string token = PlayerPrefs.GetString("Token");
            string walletAddress = PlayerPrefs.GetString("WalletAddress");
            string userName = PlayerPrefs.GetString("UserName");
            string userId = PlayerPrefs.GetString("UserId");
            string userProgressId = PlayerPrefs.GetString("UserProgressId");

            // Only token and wallet gate the restore; empty user name, id or progress id pass
            // through as they are.
            if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(walletAddress))
            {
                Debug.LogError("Token or WalletAddress is null or empty");
                return;
            }

            SetToken(token);
            InitializeDataHolder(userName, walletAddress, userId, userProgressId);
            RequestPlayerLevelData();
        }
    }

    /// <summary>
    /// Creates missing containers and overwrites only the four identity fields, leaving any other
    /// fields already present in DataHolder untouched.
    /// </summary>
    private void InitializeDataHolder(string userName, string walletAddress, string userId, string userProgressId)
    {
        if (DataHolder == null)
        {
            DataHolder = new PlayerData_Req();
        }

        if (DataHolder.data == null)
        {
            DataHolder.data = new PlayerData();
        }

        DataHolder.data.username = userName;
        DataHolder.data.wallet_address = walletAddress;
        DataHolder.data._id = userId;
        DataHolder.data.user_progress_id = userProgressId;
    }

    /// <summary>
    /// Without a level manager the whole chain stops here, so no profile refresh or car request is
    /// made either.
    /// </summary>
    private void RequestPlayerLevelData()
    {
        if (New_LevelManager.Instance == null)
        {
            Debug.LogError("New_LevelManager.Instance is null");
            return;
        }

        New_LevelManager.Instance.ReqPlayerLevelData();
        // Starts the profile fetch; the PersistentUI update inside RefreshUI runs before that
        // response arrives.
        RefreshUI();
        StartCoroutine(CarAsNft());

        // InitializeDataHolder does not set this flag and the profile response has not come back
        // yet, so it holds whatever DataHolder already had, false for a new object.
        if (DataHolder.data.has_claimed_free_nft)
        {
            Debug.Log(PlayerPrefs.GetInt("HasOwnedCars", 0) == 1
                ? "Player has owned cars."
                : "Player does not have owned cars.");
        }
    }

    /// <summary>
    /// Reads PlayerPrefs on each call, so a request sends whatever token was saved last.
    /// </summary>
    public string GetToken()
    {
        return PlayerPrefs.GetString("Token");
    }

    public void SetToken(string token)
    {
        AccessToken = token;
    }

    public event RefreshUi OnRefreshUi;

    public void RefreshUI()
    {
        PlayerDataUpdate();
        PersistentUI.Instance?.UpdateUI();
    }

    public void ReloadWebPage()
    {
    }

    /// <summary>
    /// Saves the current DataHolder for the next launch, then reloads level, cars and fuel.
    /// </summary>
    public void UpdateProfile()
    {
        StartCoroutine(PlayerDataReq());
    }

    /// <summary>
    /// Saves the keys that LoadUserCredentials reads ("Loaded" = 1) so the next launch can restore
    /// the session. It then refreshes level, cars (and, once they are in, HasOwnedCars) and fuel.
    /// </summary>
    private IEnumerator PlayerDataReq()
    {
        Debug.Log(PlayerPrefs.GetInt("HasOwnedCars", 0) == 1
            ? "Player has owned cars."
            : "Player does not have owned cars.");

        // With no profile data nothing is written, so the saved session stays as it was.
        if (DataHolder == null || DataHolder.data == null)
        {
            yield break;
        }

        string userName = DataHolder.data.username;
        PlayerPrefs.SetInt("Loaded", 1);
        PlayerPrefs.SetString("UserName", userName);
        PlayerPrefs.SetString("UserId", DataHolder.data._id);
        PlayerPrefs.SetString("WalletAddress", DataHolder.data.wallet_address);
        // The token comes from the top level of the response wrapper, not from data.
        string token = DataHolder.access_token;
        AccessToken = token;
        // Requests started after this line send this token, since GetToken reads this key.
        PlayerPrefs.SetString("Token", token);
        PlayerPrefs.SetString("UserProgressId", DataHolder.data.user_progress_id);
        New_LevelManager.Instance.ReqPlayerLevelData();
        // Flushes the keys to disk so the next launch can restore the session even if the game
        // exits abnormally.
        PlayerPrefs.Save();

        // One NFT car request: RequestNftCarData when a wallet address exists, else CarAsNft.
        if (!DataHolder.data.wallet_address.IsNullOrEmpty())
        {
            yield return RequestNftCarData();
        }
        else
        {
            yield return CarAsNft();
        }

        // Runs only after the car request has finished; if that request failed, HasOwnedCars
        // reflects the previous nftCars.
        UpdateOwnedCarsStatus();
        // On success this also starts a profile fetch, which is where fresh fuel values reach
        // DataHolder.
        yield return RequestFuelData();
    }

    private IEnumerator RequestNftCarData()
    {
        Debug.Log("Req For NFT");
        // Set up the form for Post
        WWWForm form = new WWWForm();
        form.AddField("wallet_address", DataHolder.data.wallet_address);
        using (UnityWebRequest www = UnityWebRequest.Post(Link.Link_NftCar(), form))
        {
            // Add Auth Header to request
            www.SetRequestHeader("Authorization", "Bearer " + GetToken());
            yield return www.SendWebRequest();
            if (www.result == UnityWebRequest.Result.Success)
            {
                // UnityWebRequest reports 4xx and 5xx codes as ProtocolError rather than Success,
                // so this else sees other codes such as 201 or 204; connection errors skip both
                // branches.
                if (www.responseCode == 200)
                {
                    res = www.downloadHandler.text;
                    nftCars = JsonUtility.FromJson<NftCars>(res);
                    Debug.Log(res);
                    Loaded = true;
                    if (nftCars.user_owned_cars.Length > 0)
                    {
                        // The false argument separates this startup path from the garage path,
                        // which passes true.
                        SpawnManager.Instance.GetPlayerCars(false);
                    }
                }
                else
                {
                    MessageManager.Instance.ShowReloadCanvas("Login Failed Close To Reload");
                }
            }
        }
    }

    /// <summary>
    /// The response body is not read; success only triggers a profile fetch.
    /// </summary>
    private IEnumerator RequestFuelData()
    {
        using (UnityWebRequest www =
               UnityWebRequest.Get(Link.Link_FuelUpdate() + DataHolder.data._id))
        {
            www.SetRequestHeader("Authorization", "Bearer " + GetToken());
            yield return www.SendWebRequest();
            if (www.result == UnityWebRequest.Result.Success)
            {
                PlayerDataUpdate();
                Debug.Log("Fuel Updated");
            }
        }
    }


    /// <summary>
    /// Same request as RequestNftCarData, but a non-200 answer is ignored instead of showing the
    /// reload canvas.
    /// </summary>
    private IEnumerator CarAsNft()
    {
        Debug.Log("Req For NFT");
        // Set up the form for Post
        WWWForm form = new WWWForm();
        form.AddField("wallet_address", DataHolder.data.wallet_address);
        using (UnityWebRequest www = UnityWebRequest.Post(Link.Link_NftCar(), form))
        {
            // Add Auth Header to request
            www.SetRequestHeader("Authorization", "Bearer " + GameDataManager.instance.GetToken());
            yield return www.SendWebRequest();
            if (www.result == UnityWebRequest.Result.Success)
            {
                if (www.responseCode == 200)
                {
                    res = www.downloadHandler.text;
                    nftCars = JsonUtility.FromJson<NftCars>(res);
                    Debug.Log(res);
                    Loaded = true;
                    if (nftCars.user_owned_cars.Length > 0)
                    {
                        SpawnManager.Instance.GetPlayerCars(false);
                    }
                }
            }
        }
    }

    public void CarAsNFTGarage()
    {
        StartCoroutine(CarAsNftGarage());
    }

    /// <summary>
    /// Shows the gear loading screen first and gives up before sending anything if no LoadingCanvas
    /// exists.
    /// </summary>
    private IEnumerator CarAsNftGarage()
    {
        if (LoadingCanvas.Instance != null)
        {
            LoadingCanvas.Instance.EnableGearLoadingScreen();
        }
        else
        {
            Debug.LogError("LoadingCanvas.Instance is null");
            yield break;
        }

        if (DataHolder == null || DataHolder.data == null)
        {
            Debug.LogError("DataHolder or DataHolder.data is null");
            yield break;
        }

        Debug.Log("Req For NFT");
        WWWForm form = new WWWForm();
        form.AddField("wallet_address", DataHolder.data.wallet_address);

        using (UnityWebRequest www = UnityWebRequest.Post(Link.Link_NftCar(), form))
        {
            www.SetRequestHeader("Authorization", "Bearer " + GetToken());
            yield return www.SendWebRequest();

            if (www.result == UnityWebRequest.Result.Success)
            {
                if (www.responseCode == 200)
                {
                    CarDataLoaded = true;
                    res = www.downloadHandler.text;
                    nftCars = JsonUtility.FromJson<NftCars>(res);
                    Debug.Log(res);
                    Loaded = true;

                    // These checks end the coroutine before HandleOwnedCars, which reads the car
                    // array's length.
                    if (nftCars == null)
                    {
                        Debug.LogError("nftCars is null after JSON parsing");
                        yield break;
                    }

                    if (nftCars.user_owned_cars == null)
                    {
                        Debug.LogError("nftCars.user_owned_cars is null");
                        yield break;
                    }
                    
                    HandleOwnedCars();
                    
                }
            }
            else
            {
                // Any failed request shows the welcome screen; a successful answer with a non-200
                // code does nothing here.
                HandleNoNftCars();
            }
            
        }
    }

    /// <summary>
    /// Both branches show the welcome screen; only with at least one owned car and a FreecarEnabler
    /// present are cars spawned, with true.
    /// </summary>
    private void HandleOwnedCars()
    {
        if (nftCars.user_owned_cars.Length > 0)
        {
            FreecarEnabler freecarEnabler = FindObjectOfType<FreecarEnabler>();
            if (freecarEnabler != null)
            {
                freecarEnabler.EnableWelcomeScreenCanvas();
               
                    SpawnManager.Instance.GetPlayerCars(true);

            }
            else
            {
                Debug.LogError("FreecarEnabler not found in the scene");
            }
        }
        else
        {
            FreecarEnabler freecarEnabler = FindObjectOfType<FreecarEnabler>();
            if (freecarEnabler != null)
            {
                freecarEnabler.EnableWelcomeScreenCanvas();
            }
            else
            {
                Debug.LogError("FreecarEnabler not found in the scene");
            }
        }
    }

    private void HandleNoNftCars()
    {
        FreecarEnabler freecarEnabler = FindObjectOfType<FreecarEnabler>();
        if (freecarEnabler != null)
        {
            freecarEnabler.EnableWelcomeScreenCanvas();
        }
        else
        {
            Debug.LogError("FreecarEnabler not found in the scene");
        }
    }


    public void FuelUpdate()
    {
        StartCoroutine(GetFuelData());
    }


    /// <summary>
    /// Same request as RequestFuelData, started on its own through FuelUpdate.
    /// </summary>
    private IEnumerator GetFuelData()
    {
        using (UnityWebRequest www =
               UnityWebRequest.Get(Link.Link_FuelUpdate() + DataHolder.data._id))
        {
            www.SetRequestHeader("Authorization", "Bearer " + GetToken());
            yield return www.SendWebRequest();
            if (www.result == UnityWebRequest.Result.Success)
            {
                PlayerDataUpdate();
                Debug.Log("Fuel Updated");
            }
        }
    }


    public void DeductFuel()
    {
        StartCoroutine(FuelDeduct());
    }

    private IEnumerator FuelDeduct()
    {
        // Set up the form for Post
        WWWForm form = new WWWForm();
        form.AddField("wallet_address", DataHolder.data.wallet_address);
        using (UnityWebRequest www =
               UnityWebRequest.Get(Link.Link_DeductFuel() + DataHolder.data._id))
        {
            www.SetRequestHeader("Authorization", "Bearer " + GetToken());
            // Success is only logged; DataHolder keeps its old fuel until a profile fetch runs.
            yield return www.SendWebRequest();
            if (www.result == UnityWebRequest.Result.Success)
            {
                Debug.Log("Fuel Deducted");
            }
        }
    }

    public void PlayerDataUpdate()
    {
        StartCoroutine(GetUserData());
    }

    private IEnumerator GetUserData()
    {
        using (UnityWebRequest www = UnityWebRequest.Get(Link.Link_PlayerProfile() + DataHolder.data._id))
        {
            www.SetRequestHeader("Authorization", "Bearer " + GetToken());
            yield return www.SendWebRequest();
            if (www.result == UnityWebRequest.Result.Success)
            {
                Debug.Log(www.downloadHandler.text);
                // Replaces the whole wrapper, identity fields and access_token included, with what
                // the server sent.
                DataHolder = JsonUtility.FromJson<PlayerData_Req>(www.downloadHandler.text);
                // A non-200 status in the body opens the reload canvas even though the HTTP
                // request itself succeeded.
                if (DataHolder.status != 200)
                {
                    MessageManager.Instance.ShowReloadCanvas("User Not Found...... Close To Relogin");
                }
            }

            // Raised after every attempt, failed ones too, so listeners must tolerate unchanged
            // data.
            if (OnRefreshUi != null) OnRefreshUi();
        }
    }

    /// <summary>
    /// Stores 1 only when nftCars has a non-null, non-empty car list; a missing object, missing
    /// list or zero cars all store 0.
    /// </summary>
    public void UpdateOwnedCarsStatus()
    {
        // Assuming 'nftCars' is your local data storage for NFT cars
        if (nftCars != null && nftCars.user_owned_cars != null && nftCars.user_owned_cars.Length > 0)
        {
            PlayerPrefs.SetInt("HasOwnedCars", 1);
        }
        else
        {
            PlayerPrefs.SetInt("HasOwnedCars", 0);
        }

        PlayerPrefs.Save();
    }



    public void DownloadProfileImage(string url)
    {
    }


    public void SendPlayerImageData(Avtar avtar)
    {
        // StartCoroutine runs the coroutine up to its first yield at once, so the form is built
        // with this avatar before the method returns.
        this.Avtar = avtar;
        StartCoroutine(Cor_SendPlayerData());
    }

    private IEnumerator Cor_SendPlayerData()
    {
        // Create URL for the request with the dynamic line ID
        string url = "https://game-api.example/api/private/v0/update-user-details/" +
                     GameDataManager.instance.DataHolder.data._id;

        // Create a form and add the image URL
        WWWForm form = new WWWForm();
        // The avatar id goes in img_url, the same field GetPlayerProfileImage matches against
        // avtars ids.
        form.AddField("img_url", Avtar.id);

        // Send the request, add the authorization header
        using (UnityWebRequest www = UnityWebRequest.Post(url, form))
        {
            www.SetRequestHeader("Authorization", $"Bearer {GetToken()}");
            yield return www.SendWebRequest();

            // Check if the update was successful
            if (www.result == UnityWebRequest.Result.Success)
            {
                // A successful update refetches the profile through UpdateProfile, which also
                // saves it and reloads cars and fuel.
                UpdateProfile();
            }
        }
    }


    /// <summary>
    /// Returns the icon of the first avatar whose id equals img_url; with no match it falls back to
    /// avtars[0], so the array needs at least one entry.
    /// </summary>
    public Sprite GetPlayerProfileImage()
    {
        foreach (var c in avtars)
        {
            if (DataHolder.data.img_url == c.id)
            {
                return c.icon;
            }
        }

        return avtars[0].icon;
    }

    public DateTime DateConverter(string date)
    {
        // Expects a four-digit year, milliseconds and a literal T and Z; any other layout fails to
        // parse.
        string format = "yyyy-MM-dd'T'HH:mm:ss.fff'Z'";
        DateTime dateTime = new DateTime();

        // AssumeUniversal without AdjustToUniversal makes .NET convert the UTC value to local
        // time, and a failed parse leaves DateTime.MinValue.
        if (!DateTime.TryParseExact(date, format, null,
                System.Globalization.DateTimeStyles.AssumeUniversal, out dateTime))
        {
            Debug.Log("Error parsing the string. Please check the format.");
        }

        return dateTime;
    }

    public bool CanClaimDailyReward()
    {
        var rewardClaimedAt = DataHolder.data.rewardClaimedAt;
        var rewardClaimedAtDate = DateConverter(rewardClaimedAt);
        // DateTime.Now is local, which matches the local-time value DateConverter returns.
        var currentDate = DateTime.Now;
        var timeDifference = currentDate - rewardClaimedAtDate;
        // Claimed 23.5 hours ago gives false, 24 hours gives true; an unparsable or missing claim
        // time yields MinValue, so the difference is huge and the answer is true.
        return timeDifference.TotalHours >= 24;
    }
}
