using System;
using System.Linq;
using System.Threading.Tasks;
using GameServer;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AccountTests : HomeScene
{
    [Fact]
    public void FirstLaunchShowsTheLoginCanvasAndTheWalletCanvasUntilAWalletIsAdded()
    {
        Launch();
        GameObject login = Hidden("LoginCanvas"), wallet = Hidden("WalletCanvas");
        AuthenticationManager auth = Build<AuthenticationManager>("Auth", ("LoginCanvas", login), ("WalletCanvas", wallet));
        auth.gameObject.SetActive(true);
        // Steps the engine by 0.02 seconds so the manager, just activated, runs before the check.
        Engine.Tick(0.02f);
        Assert.True(login.activeSelf);

        // The wallet canvas follows has_wallet_address_added: it is shown while the flag is false
        // and hidden once it is true.
        auth.WalletCanvasUpdate();
        Assert.True(wallet.activeSelf);
        data.DataHolder.data.has_wallet_address_added = true;
        auth.WalletCanvasUpdate();
        Assert.False(wallet.activeSelf);

        // With a session saved before the next Launch, the login canvas stays hidden on start, the
        // opposite of the first launch above.
        RaceScene.SaveSession();
        Launch();
        login = Hidden("LoginCanvas");
        Build<AuthenticationManager>("Auth", ("LoginCanvas", login)).gameObject.SetActive(true);
        Engine.Tick(0.02f);
        Assert.False(login.activeSelf);
    }

    [Fact]
    public void ASavedSessionIsRestoredIntoProfileLevelCarsAndTopBar()
    {
        // Run(0.1f) gives the restored session time to fetch the profile, the level and the owned
        // cars before anything is checked.
        RaceScene.SaveSession();
        Launch();
        Engine.Run(0.1f);
        Assert.Equal("RC-1001", data.DataHolder.data.user_id);
        Assert.Equal(3, level.CurrentLevelData.objective.Length);
        Assert.Equal(new[] { CarName.Mustang, CarName.Buggy }, spawn.playerCars.Select(c => c.CarName));
        // The top bar reads name, coins, gems: coins 500 match the holder's currency checked in
        // another test, and gems 40 are what the next step changes.
        Assert.Equal(("Racer", "500", "40"), TopBar());

        // A gem change on the server reaches the top bar only after PlayerDataUpdate fetches the
        // profile again, so the third value goes from 40 to 45.
        server.FindUser("u1001").Gems = 45;
        data.PlayerDataUpdate();
        Engine.Tick(0.02f);
        Assert.Equal(("Racer", "500", "45"), TopBar());
    }

    [Fact]
    public void ARestoreWithoutTokenRequestsNothingAndAnUnknownUserMustLogInAgain()
    {
        // An empty token stops the restore with the logged error, so no level objectives and no
        // owned cars arrive.
        RaceScene.SaveSession(token: "");
        Launch();
        Engine.Run(0.1f);
        Assert.Contains("Error: Token or WalletAddress is null or empty", Engine.Log);
        Assert.Empty(level.CurrentLevelData.objective);
        Assert.Empty(data.nftCars.user_owned_cars);

        // A user id the server does not know puts the relogin text on the reload canvas and
        // removes the saved token.
        RaceScene.SaveSession(userId: "u404");
        Launch();
        Engine.Run(0.1f);
        Assert.Equal("User Not Found...... Close To Relogin", Shown("ReloadCanvas"));
        Assert.False(PlayerPrefs.HasKey("Token"));
    }

    [Fact]
    public void UpdateProfileSavesTheSessionThatTheNextLaunchRestores()
    {
        Launch();
        // The holder is filled by hand with the racer's server values before UpdateProfile saves
        // them as the session.
        data.DataHolder = new PlayerData_Req
        {
            access_token = "tok-racer-1001",
            data = new PlayerData { _id = "u1001", username = "Racer", wallet_address = RaceScene.Wallet, user_progress_id = "p1001" },
        };
        data.UpdateProfile();
        Engine.Run(0.1f);
        // Exactly one NFT request is logged, and owning cars sets HasOwnedCars to 1.
        Assert.Single(Engine.Log, "Log: Req For NFT");
        Assert.Equal(1, PlayerPrefs.GetInt("HasOwnedCars"));

        Launch();
        // The username is there before any frame runs, so it comes straight from the saved
        // session; coins, level and cars need the requests that Run lets finish.
        Assert.Equal("Racer", data.DataHolder.data.username);
        Engine.Run(0.1f);
        Assert.Equal(500, data.DataHolder.data.currency.coins);
        Assert.Equal(3, level.CurrentLevelData.objective.Length);
        Assert.Equal(2, spawn.playerCars.Count);
        // With no owned cars left, updating the status sets HasOwnedCars back to 0.
        data.nftCars.user_owned_cars = new Car[0];
        data.UpdateOwnedCarsStatus();
        Assert.Equal(0, PlayerPrefs.GetInt("HasOwnedCars"));
    }

    [Fact]
    public void TheGarageShowsTheGearScreenThenTheWelcomeCanvasAndTheOwnedCars()
    {
        RaceScene.SaveSession();
        Launch();
        Engine.Run(0.1f);
        // With an expired token the garage update ends on the welcome canvas and builds no cars.
        PlayerPrefs.SetString("Token", "expired");
        canvases.GarageUpdate();
        Engine.Tick(0.02f);
        Assert.True(welcome.activeSelf);
        Assert.Equal(0, garage.transform.childCount);

        welcome.SetActive(false);
        // With the valid token the gear screen shows at once; one frame later come the welcome
        // canvas and one clone per owned car, in the same order as the spawned player cars.
        PlayerPrefs.SetString("Token", "tok-racer-1001");
        canvases.GarageUpdate();
        Assert.True(gear.activeSelf);
        Engine.Tick(0.02f);
        Assert.True(welcome.activeSelf);
        Assert.Equal(new[] { "MustangCar(Clone)", "BuggyCar(Clone)" }, garage.transform.Cast<Transform>().Select(t => t.name));
    }

    [Fact]
    public void FuelIsDeductedAndRefilledOnTheServerAndTheProfileRefreshed()
    {
        RaceScene.SaveSession();
        Launch();
        Engine.Run(0.1f);
        // One deduction leaves the user with 2 fuel on the server after a frame.
        data.DeductFuel();
        Engine.Tick(0.02f);
        Assert.Equal(2, server.FindUser("u1001").Fuel);

        // Coins are changed on the server first, so 650 in the holder proves the profile was
        // fetched again after the refill, not only that fuel reached MaxFuel.
        server.FindUser("u1001").Coins = 650;
        data.FuelUpdate();
        Engine.Run(0.1f);
        Assert.Equal(Server.MaxFuel, server.FindUser("u1001").Fuel);
        Assert.Equal(650, data.DataHolder.data.currency.coins);
    }

    [Fact]
    public void TheChosenAvatarIsSavedAndItsIconShown()
    {
        RaceScene.SaveSession();
        Launch();
        Engine.Run(0.1f);
        // Choosing avatar 1 stores its id a1 both on the server and in the holder, and its icon is
        // returned.
        data.SendPlayerImageData(data.avtars[1]);
        Engine.Run(0.1f);
        Assert.Equal("a1", server.FindUser("u1001").ImgUrl);
        Assert.Equal("a1", data.DataHolder.data.img_url);
        Assert.Same(icons[1], data.GetPlayerProfileImage());
        // An img_url that matches no avatar falls back to icon 0.
        data.DataHolder.data.img_url = "unknown";
        Assert.Same(icons[0], data.GetPlayerProfileImage());
    }

    [Fact]
    public void TheDailyRewardComesBack24HoursAfterTheLastClaim()
    {
        Launch();
        bool CanClaim(string claimedAt)
        {
            data.DataHolder.data.rewardClaimedAt = claimedAt;
            return data.CanClaimDailyReward();
        }
        // 23.5 hours after a claim is too early and exactly 24 hours is enough; an empty or
        // unreadable claim time also allows a claim.
        Assert.False(CanClaim(Server.Iso(DateTime.UtcNow.AddHours(-23.5))));
        Assert.True(CanClaim(Server.Iso(DateTime.UtcNow.AddHours(-24))));
        Assert.True(CanClaim(""));
        Assert.True(CanClaim("yesterday"));
    }

    [Fact]
    public void TheProfileScreenShowsThePlayerSwitchesTabsRenamesAndLogsOut()
    {
        RaceScene.SaveSession();
        Launch();
        Engine.Run(0.1f);
        Sprite selected = new Sprite("Selected", Vector2.one), disabled = new Sprite("Disabled", Vector2.one);
        Image tab = new GameObject("ProfileTab").AddComponent<Image>();
        GameObject profile = new GameObject("Profile"), inbox = new GameObject("Inbox");
        TMP_Text name = Text<TextMeshProUGUI>("Name"), id = Text<TextMeshProUGUI>("Id"), xp = Text<TextMeshProUGUI>("Xp");
        // Each pair names one of the screen's fields and the object bound to it, so the screen is
        // wired as its scene would wire it.
        PlayerProfile screen = Build<PlayerProfile>("PlayerProfile", ("Profile", profile), ("Inbox", inbox),
            ("ExitButton", Text<Button>("Exit")), ("SaveButton", Text<Button>("Save")), ("usernameText", name),
            ("userIDText", id), ("XPBar", Text<Image>("XPBar")), ("levelText", xp), ("gemsText", Text<TextMeshProUGUI>("Gems")),
            ("coinsText", Text<TextMeshProUGUI>("Coins")), ("Txt_ProfileName", Text<TextMeshProUGUI>("NewName")),
            ("profileButton", tab.gameObject.AddComponent<Button>()), ("selectedBtnSprite", selected), ("disabledBtnSprite", disabled));
        screen.gameObject.SetActive(true);
        Engine.Tick(0.02f);
        // XP of 150 out of 200 gives the bar a fill of 0.5 and the label 150/200.
        Assert.Equal(("Racer", "RC-1001", 0.5f, "150/200"), (name.text, id.text, screen.XPBar.fillAmount, xp.text));
        Assert.Equal(("40", "500"), (Engine.Get<TMP_Text>(screen, "gemsText").text, Engine.Get<TMP_Text>(screen, "coinsText").text));

        // The inbox tab hides the profile panel and gives the profile tab the disabled sprite; the
        // profile tab puts both back.
        screen.Clicked_Inbox();
        Assert.Equal((false, true, disabled), (profile.activeSelf, inbox.activeSelf, tab.sprite));
        screen.Clicked_Profile();
        Assert.Equal((true, false, selected), (profile.activeSelf, inbox.activeSelf, tab.sprite));

        // Run(3.2f) covers enough frames for the rename to reach the server and for both the
        // screen's name and the top bar's userName text to show it.
        Engine.Get<TextMeshProUGUI>(screen, "Txt_ProfileName").text = "Speedy";
        screen.SendUserName();
        Engine.Run(3.2f);
        Assert.Equal("Speedy", server.FindUser("u1001").Username);
        Assert.Equal(("Speedy", "Speedy"), (name.text, userName.text));

        // Logout loads build index 0, registered here as Login, whose fresh profile screen becomes
        // the new instance.
        Engine.RegisterScene("Login", () => Build<PlayerProfile>("NextProfile", ("Profile", new GameObject()), ("Inbox", new GameObject()),
            ("profileButton", Text<Image>("Tab").gameObject.AddComponent<Button>())).gameObject.SetActive(true));
        screen.Logout();
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("NextProfile", PlayerProfile.instance.name);
        // After Reset, as on the next launch, none of the five session keys remains.
        Engine.Reset();
        Assert.DoesNotContain(new[] { "Token", "UserName", "UserId", "UserProgressId", "WalletAddress" }, PlayerPrefs.HasKey);
    }

    [Fact]
    public void TheRewardNoticeShowsTheFirstRecordAndItsRedDotUntilClaimed()
    {
        RaceScene.SaveSession();
        Launch();
        GameObject dot = Hidden("RedDot");
        RewardClaimCheck rewards = Build<RewardClaimCheck>("Rewards", ("notificationText", Text<TextMeshProUGUI>("Notice")), ("redDot", dot));
        rewards.gameObject.SetActive(true);
        Engine.Run(0.1f);
        // The notice shows the reward record's text, and the red dot stays on while that reward is
        // unclaimed.
        Assert.Equal("Daily bonus: 100 coins and 5 gems", rewards.notificationText.text);
        Assert.True(dot.activeSelf);
        // r501 pays 100 coins and 5 gems; another id, r502, gives (0, 0).
        Assert.Equal((100, 5), rewards.GetRewardDetails("r501"));
        Assert.Equal((0, 0), rewards.GetRewardDetails("r502"));

        // Once the server marks the reward claimed, checking again hides the dot within a frame.
        server.FindUser("u1001").Rewards[0].Claimed = true;
        rewards.ViewClaimedReward();
        Engine.Tick(0.02f);
        Assert.False(dot.activeSelf);
    }

    [Fact]
    public void MessagesShowTheirTextAndTheReloadCanvasClearsTheSession()
    {
        RaceScene.SaveSession();
        Launch();
        // ShowMessage builds a MessageCanvas clone with the text, and Close removes it within a
        // frame.
        messages.ShowMessage("Saved");
        Assert.Equal("Saved", Shown("MessageCanvas"));
        GameObject.Find("MessageCanvas(Clone)").GetComponent<MessageCanvas>().Close();
        Engine.Tick(0.02f);
        Assert.Null(Shown("MessageCanvas"));

        // Each status code gives one message canvas: 201 success, 409 an address already in use,
        // 400 an update error and 500 the unexpected-error text, in the order listed below.
        foreach (int code in new[] { 201, 409, 400, 500 })
        {
            messages.HandleResponseStatus(code);
        }
        Assert.Equal(new[]
        {
            "Wallet address updated successfully.",
            "This wallet address already exists or has been added. Please contact support.",
            "Error updating wallet details. Please ensure the wallet address is correct and try again.",
            "An unexpected error occurred. Please try again.",
        }, UnityEngine.Object.FindObjectsOfType<MessageCanvas>().Select(m => m.messageText.text));

        // The reload canvas shows its text and clears the Loaded flag.
        messages.ShowReloadCanvas("Close To Reload");
        Assert.Equal("Close To Reload", Shown("ReloadCanvas"));
        Assert.False(PlayerPrefs.HasKey("Loaded"));
    }

    [Fact]
    public async Task AsyncHelperReturnsTheParsedBodyOrThePassedObjectWith400()
    {
        var helper = new AsyncHelper();
        WWWForm form = new WWWForm();
        form.AddField("email", "racer@example.com");
        form.AddField("password", "secret");
        var passed = new PlayerData_Req();
        // Each request is made on the frames' thread, as a script calls the helper.
        var post = helper.PostReq(Link().Link_Login(), new PlayerData_Req(), form);
        var get = helper.GetReq(Link().MainServer + "api/public/v0/get-all-gems", new GemsData());
        var failedGet = helper.GetReq(Link().Link_PlayerProfile() + "u1001", passed);
        // The profile fetch and the login with an empty form both fail, and each hands back the
        // very object passed in, with code 400.
        var failedPost = helper.PostReq(Link().Link_Login(), passed, new WWWForm());
        // All four requests are started before any is awaited; the login gives the parsed token
        // with code 200 and the gems list three packs.
        var (login, code) = await post;
        Assert.Equal((200, "tok-racer-1001"), (code, login.access_token));
        var (gemPacks, gemsCode) = await get;
        Assert.Equal((200, 3), (gemsCode, gemPacks.gems.Length));
        Assert.Equal((passed, 400), await failedGet);
        Assert.Equal((passed, 400), await failedPost);
    }
}
