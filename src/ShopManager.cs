/*
 * Switches between coin, gem and fuel shop canvases, keeping exactly one visible per button click.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopManager : MonoBehaviour
{
    [SerializeField] private GameObject coinShopCanvas;
    [SerializeField] private GameObject gemShopCanvas;
    [SerializeField] private GameObject fuelShopCanvas;
    [SerializeField] private Button coinButton;
    public void OnCoinButtonClicked()
    {
        // Each handler sets all three canvases, so the result does not depend on which one was
        // open before.
        coinShopCanvas.SetActive(true);
        gemShopCanvas.SetActive(false);
        fuelShopCanvas.SetActive(false);
    }

    public void OnGemButtonClicked()
    {
        coinShopCanvas.SetActive(false);
        gemShopCanvas.SetActive(true);
        fuelShopCanvas.SetActive(false);
    }

    public void OnFuelButtonClicked()
    {
        coinShopCanvas.SetActive(false);
        gemShopCanvas.SetActive(false);
        fuelShopCanvas.SetActive(true);
    }

}
