/*
 * Checks the shop's canvas switching, the gem pack list fetched from the back end and the gem
 * purchase flow. BuildGemShop creates price and quantity texts, three hidden buy buttons, a hidden
 * confirmation panel and yes/no buttons. It wires them into a GemPurchase pointed at the back
 * end's gem list route, then runs briefly so the list can arrive. The purchase test adds a
 * session, a loading canvas and a message prefab, and checks that the server's gems change only
 * after the pack is marked paid.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : PlayerSessionTest
{
    /// <summary>
    /// These fields are replaced by each BuildGemShop call, so later asserts read the newest shop.
    /// </summary>
    TMP_Text[] prices, quantities;
    Button[] buy;
    Button yes, no;
    GameObject confirmation;

    [Fact]
    public void EachShopButtonShowsItsCanvasAndHidesTheOtherTwo()
    {
        GameObject coins = new GameObject("CoinShop"), gems = new GameObject("GemShop"), fuel = new GameObject("FuelShop");
        var shop = Build<ShopManager>("ShopManager", ("coinShopCanvas", coins), ("gemShopCanvas", gems), ("fuelShopCanvas", fuel));
        shop.gameObject.SetActive(true);
        bool[] Shown() => new[] { coins.activeSelf, gems.activeSelf, fuel.activeSelf };
        // Each button shows its own canvas and hides the other two, whatever was shown before.
        shop.OnGemButtonClicked();
        Assert.Equal(new[] { false, true, false }, Shown());
        shop.OnFuelButtonClicked();
        Assert.Equal(new[] { false, false, true }, Shown());
        shop.OnCoinButtonClicked();
        Assert.Equal(new[] { true, false, false }, Shown());
    }

    /// <summary>
    /// The number of text fields decides the case: 3 matches the three packs from the back end, and
    /// 2 causes a mismatch.
    /// </summary>
    void BuildGemShop(int fields)
    {
        TMP_Text[] Texts(string name) => Enumerable.Range(0, fields).Select(i => (TMP_Text)Text<TextMeshProUGUI>(name + i)).ToArray();
        Button Button(string name) => new GameObject(name).AddComponent<Button>();
        prices = Texts("Price");
        quantities = Texts("Quantity");
        buy = Enumerable.Range(0, 3).Select(i => Button("Buy" + i)).ToArray();
        foreach (Button b in buy) b.gameObject.SetActive(false);
        confirmation = new GameObject("Confirmation");
        confirmation.SetActive(false);
        Build<GemPurchase>("GemPurchase", ("getGemsAPI", Link().MainServer + "api/public/v0/get-all-gems"),
            ("gem_prices", prices), ("gem_quantity", quantities), ("purchaseButtons", buy), ("confirmationPanel", confirmation),
            ("yesButton", yes = Button("Yes")), ("noButton", no = Button("No"))).gameObject.SetActive(true);
        // 0.05 s lets the gem list request complete and fill the texts.
        Engine.Run(0.05f);
    }

    [Fact]
    public void GemPacksShowTheirPriceAndGemsAndEnableTheirButtonsOrLogAMismatch()
    {
        BuildGemShop(3);
        Assert.Equal(new[] { "99 INR", "199 INR", "449 INR", "50 Gems", "120 Gems", "300 Gems" }, prices.Concat(quantities).Select(t => t.text));
        Assert.All(buy, b => Assert.True(b.gameObject.activeSelf));

        BuildGemShop(2);
        // On a mismatch an error is logged and every text stays empty.
        Assert.Contains("Error: Gem data mismatch with UI elements count.", Engine.Log);
        Assert.All(prices.Concat(quantities), t => Assert.Equal("", t.text));
    }

    [Fact]
    public void BuyingOpensThePaymentAndAddsTheGemsOnlyWhenPaid()
    {
        GameDataManager data = StartSession();
        GameObject gear = new GameObject("GearLoadingScreen");
        Build<LoadingCanvas>("LoadingCanvas", ("gearLoadingScreen", gear)).gameObject.SetActive(true);
        // The gear screen is hidden after the LoadingCanvas is enabled, which is the starting
        // state for the purchase checks.
        gear.SetActive(false);
        GameObject message = Engine.Prefab("MessageCanvas", p =>
            p.AddComponent<MessageCanvas>().messageText = Engine.Child(p, "Text").AddComponent<TextMeshProUGUI>());
        Build<MessageManager>("MessageManager", ("messageCanvasPrefab", message)).gameObject.SetActive(true);
        BuildGemShop(3);

        // Buy opens the confirmation panel and No closes it without starting a purchase.
        buy[0].onClick.Invoke();
        Assert.True(confirmation.activeSelf);
        no.onClick.Invoke();
        Assert.False(confirmation.activeSelf);

        // Yes shows the gear and closes the panel. The server still holds 40 gems at 9.9 s and the
        // gear hides by 10.1 s, so any gem change comes only after that wait.
        void Buy()
        {
            buy[0].onClick.Invoke();
            yes.onClick.Invoke();
            Assert.True(gear.activeSelf && !confirmation.activeSelf);
            Engine.Run(9.9f);
            Assert.Equal(40, server.FindUser("u1001").Gems);
            Engine.Run(0.2f);
            Assert.False(gear.activeSelf);
        }
        Buy();
        // Unpaid, the payment page is opened once, an error is logged and no message canvas
        // appears.
        Assert.Equal("https://payments.example/starter_pack?userid=u1001", Assert.Single(Engine.OpenedUrls));
        Assert.Contains(Engine.Log, l => l.StartsWith("Error: Error adding gems"));
        Assert.Null(Object.FindObjectOfType<MessageCanvas>());

        server.MarkPaid("u1001", "starter_pack");
        Buy();
        Engine.Run(0.05f);
        // Once paid, the first pack's 50 gems take the server from 40 to 90, a success message
        // appears and the local profile shows 90 too.
        Assert.Equal(90, server.FindUser("u1001").Gems);
        Assert.Equal("Gem Purchased Successfully", Object.FindObjectOfType<MessageCanvas>().messageText.text);
        Assert.Equal(90, data.DataHolder.data.currency.gems);
    }
}
