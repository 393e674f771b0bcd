using TMPro;
using UnityEngine;

/// <summary>
/// The top bar kept across scenes: the player's name, coins and gems.
/// </summary>
public class PersistentUI : MonoBehaviour
{
    public static PersistentUI Instance;
    [SerializeField] private TMP_Text usernameText;
    [SerializeField] private TMP_Text coinsText;
    [SerializeField] private TMP_Text gemsText;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Shows the profile now, and again each time GameDataManager refreshes it.
    /// </summary>
    private void Start()
    {
        GameDataManager.instance.OnRefreshUi += UpdateUI;
        UpdateUI();
    }

    public void UpdateUI()
    {
        PlayerData data = GameDataManager.instance.DataHolder.data;
        usernameText.text = data.username;
        coinsText.text = data.currency.coins.ToString();
        gemsText.text = data.currency.gems.ToString();
    }
}
