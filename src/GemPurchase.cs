/*
 * Runs the in-game gem shop. On start it downloads the list of gem packs, deserializes it into
 * DataHolder, writes each pack's price and quantity into the text slot with the same index, and
 * wires the purchase button with the same index. Clicking a button opens a yes/no confirmation.
 * Yes shows the loading screen, opens the external payment page for the pack and the user id, then
 * checks once after ten seconds by posting the user id to the add-gems endpoint. The gems array
 * order must match the order of the UI arrays.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Networking;


[System.Serializable]
public class GemsData
{
    public int status;
    public bool success;
    public Gem[] gems;
}

public class Gem
{
    public string _id; // Unique ID
    public string name; // Name of gem pack
    public string paymentUrl; // Payment link
    public string image_url;
    public int quantity; // Amount of gems
    public string game_currency;
    public float amount; // Price in INR
    public string currency;
    public bool display;
    public bool created_in_unity;
    public bool needs_update;
}


public class GemPurchase : MonoBehaviour {
    [SerializeField]
    private string getGemsAPI;
    [SerializeField]
    private TMP_Text[] gem_prices;
    [SerializeField]
    private TMP_Text[] gem_quantity;
    [SerializeField]
    private Button[] purchaseButtons;
    [SerializeField]
    private GameObject confirmationPanel;
    [SerializeField]
    private Button yesButton;
    [SerializeField]
    private Button noButton;

    public GemsData DataHolder;

    void Start() {
        // Start fetching data from the server
        StartCoroutine(GetAllGems(getGemsAPI));
    }

    IEnumerator GetAllGems(string url) {
        using (UnityWebRequest webRequest = UnityWebRequest.Get(url)) {
            yield return webRequest.SendWebRequest();

            // Both checks are needed: a request can reach the server and still return a status
            // code other than 200.
            if (webRequest.result == UnityWebRequest.Result.Success && webRequest.responseCode == 200) {
                Debug.Log("Received: " + webRequest.downloadHandler.text);

                try {
                    DataHolder = JsonConvert.DeserializeObject<GemsData>(webRequest.downloadHandler.text);
                } catch (System.Exception e) {
                    Debug.LogError("JSON Parsing failed: " + e.Message);
                    yield break;
                }

                // A body that deserializes to null, or that has no gems array, stops the coroutine
                // before any UI or button is touched.
                if (DataHolder == null || DataHolder.gems == null) {
                    Debug.LogError("DataHolder or gems array is null after parsing.");
                    yield break;
                }

                UpdateGemShopUI();

                // Set up the buttons and listeners here after data is retrieved
                SetupPurchaseButtons();

            } else {
                Debug.LogError("Error fetching data: " + webRequest.error + ", HTTP Status: " + webRequest.responseCode);
            }
        }
    }


    private void UpdateGemShopUI() {
        int gemCount = DataHolder.gems.Length;

        // Check if the array lengths match the number of gems
        if (gem_prices.Length < gemCount || gem_quantity.Length < gemCount) {
            Debug.LogError("Gem data mismatch with UI elements count.");
            return;
        }

        for (int i = 0; i < gemCount; i++) {
            // Check that each UI element is assigned
            if (gem_prices[i] != null && gem_quantity[i] != null) {
                // The float price is printed as it is, so an amount of 99.5 shows as "99.5 INR".
                gem_prices[i].text = DataHolder.gems[i].amount.ToString() + " INR";
                gem_quantity[i].text = DataHolder.gems[i].quantity.ToString() + " Gems";
            } else {
                Debug.LogError("One of the UI Text elements is not assigned in the Inspector.");
            }
        }
    }



    private void SetupPurchaseButtons() {

        if (DataHolder == null || DataHolder.gems == null) {
            Debug.LogError("DataHolder or gems array is null");
            return;
        }
        // Buttons with an index past the number of packs are left as they are and are not
        // activated.
        for (int i = 0; i < DataHolder.gems.Length; i++) {
            // Ensure the index is within the bounds of purchaseButtons and the button is not null
            if (i < purchaseButtons.Length && purchaseButtons[i] != null) {
                // Enable and setup the button if the data is available
                purchaseButtons[i].gameObject.SetActive(true);
                // Clearing the listeners before adding one stops handlers from piling up if the
                // list is fetched again.
                purchaseButtons[i].onClick.RemoveAllListeners();

                // Assign the purchase method; ensure it accesses the correct gem name
                int index = i;
                // The copied index is needed because the lambda captures a variable. If it
                // captured the loop variable, every button would read the value at loop end, which
                // equals gems.Length and is out of range. The name is looked up in DataHolder at
                // click time.
                purchaseButtons[i].onClick.AddListener(() => OnPurchaseButtonClicked(DataHolder.gems[index].name)); // Use the gem name from the fetched data
            } else {
                Debug.LogError("Purchase button array is not properly set up or has null entries.");
            }
        }
    }



    public void OnPurchaseButtonClicked(string gemPackName) {
        confirmationPanel.SetActive(true); // Show confirmation panel
                                           // Assign actions to buttons
        yesButton.onClick.RemoveAllListeners();
        // The yes and no handlers are rebuilt on every click, so only the most recently chosen
        // pack can be confirmed.
        yesButton.onClick.AddListener(() => ConfirmPurchase(gemPackName));

        noButton.onClick.RemoveAllListeners();
        noButton.onClick.AddListener(() => confirmationPanel.SetActive(false)); // Hide panel if No is clicked
    }

    private void ConfirmPurchase(string gemPackName) {
        confirmationPanel.SetActive(false); // Hide panel
        if (LoadingCanvas.Instance != null) {
            LoadingCanvas.Instance.EnableGearLoadingScreen();
        }
        // Needs GameDataManager's user data to be loaded already; the id is used both in the
        // payment page and in the later verification.
        string userId = GameDataManager.instance.DataHolder.data._id;
        string paymentUrl = $"https://payments.example/{gemPackName}?userid={userId}";
        Debug.Log($"Opening payment URL for {gemPackName}: {paymentUrl}");
        Application.OpenURL(paymentUrl);
        StartCoroutine(VerifyPurchaseAndAddGems(gemPackName, userId));
    }

    private IEnumerator VerifyPurchaseAndAddGems(string gemPackName, string userID) {
        // There is a single check after ten seconds of scaled time rather than repeated polling,
        // and the loading screen stays up while it runs.
        yield return new WaitForSeconds(10f);
        WWWForm form = new WWWForm();
        form.AddField("user_id", userID);
        using (UnityWebRequest webRequest = UnityWebRequest.Post(GameDataManager.instance.Link.Link_AddJemsToUser(), form)) {
            webRequest.SetRequestHeader("Authorization", "Bearer " + GameDataManager.instance.GetToken());
            yield return webRequest.SendWebRequest();
            if (webRequest.result == UnityWebRequest.Result.Success && webRequest.responseCode == 200) {
                Debug.Log($"Gems Purchased Successfully and added to the account!");
                MessageManager.Instance.ShowMessage($"Gem Purchased Successfully");
                this.Refresh();
            } else {
                Debug.LogError("Error adding gems: " + webRequest.error + ", HTTP Status: " + webRequest.responseCode);
            }
        }
        // Runs on success and on failure alike, so the loading screen is always cleared after the
        // check.
        if (LoadingCanvas.Instance != null) {
            LoadingCanvas.Instance.DisableAllLoadingScreens();
        }
    }

    public void Refresh() {
        // Refresh the game's data or specific UI elements to reflect the purchase
        GameDataManager.instance.RefreshUI();
    }
}
