/*
 * Shows the login canvas at start when PlayerPrefs "Loaded" is 0, which an unset key also returns;
 * WalletCanvasUpdate shows the wallet canvas only until the player data records a wallet address.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AuthenticationManager : MonoBehaviour
{
    [SerializeField] GameObject LoginCanvas, WalletCanvas;

    void Start()
    {
        if (PlayerPrefs.GetInt("Loaded") == 0)
        {
            LoginCanvas.SetActive(true);
        }
    }

    public void WalletCanvasUpdate()
    {
        if (GameDataManager.instance.DataHolder.data.has_wallet_address_added)
        {
            WalletCanvas.SetActive(false);
        }
        else
        {
            WalletCanvas.SetActive(true);
        }
    }
}
