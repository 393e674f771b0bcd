using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class AuthTests : HomeScene
{
    readonly AuthManager auth;

    public AuthTests()
    {
        Launch();
        auth = Build<AuthManager>("AuthManager",
            ("usernameField", Text<TMP_InputField>("Username")), ("emailField", Text<TMP_InputField>("Email")),
            ("passwordField", Text<TMP_InputField>("Password")), ("signUpStatusText", Text<TextMeshProUGUI>("SignUpStatus")),
            ("loginStatusText", Text<TextMeshProUGUI>("LoginStatus")));
        auth.baseUrl = Link().MainServer + "api/public/v0";
        auth.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only email and password are typed; the username field keeps the value it was built with.
    /// </summary>
    void Type(string email, string password)
    {
        auth.emailField.text = email;
        auth.passwordField.text = password;
    }

    [Fact]
    public void SignUpShowsTheServersMessageAndRefusesTheSameEmailOrAnEmptyField()
    {
        Type("new.driver@example.com", "pw123");
        auth.RegisterNewUser();
        Engine.Tick(0.02f);
        Assert.Equal("User registered successfully", auth.signUpStatusText.text);
        Assert.Contains(server.Users, u => u.Email == "new.driver@example.com");

        // The status is cleared before each retry, so the failure text seen must come from this
        // attempt: the same email again is refused.
        auth.signUpStatusText.text = "";
        auth.RegisterNewUser();
        Engine.Tick(0.02f);
        Assert.Equal("Signup failed! Please try again", auth.signUpStatusText.text);

        // An empty password is refused too.
        Type("other@example.com", "");
        auth.signUpStatusText.text = "";
        auth.RegisterNewUser();
        Engine.Tick(0.02f);
        Assert.Equal("Signup failed! Please try again", auth.signUpStatusText.text);
    }

    [Fact]
    public void LogInSavesTheSessionAndShowsTheProfileAndRefusesAWrongPassword()
    {
        Type("racer@example.com", "wrong");
        auth.LoginUser();
        Engine.Run(0.1f);
        Assert.Equal("Login failed! Please try again", auth.loginStatusText.text);
        // A wrong password saves neither the Loaded flag nor a token.
        Assert.False(PlayerPrefs.HasKey("Loaded") || PlayerPrefs.HasKey("Token"));

        Type("racer@example.com", "secret");
        auth.LoginUser();
        Engine.Run(0.1f);
        Assert.Equal("Login successful", auth.loginStatusText.text);
        // A good login sets Loaded and stores the five session values from the server's user, and
        // the top bar then shows name, coins and gems.
        Assert.Equal(1, PlayerPrefs.GetInt("Loaded"));
        Assert.Equal(new[] { "tok-racer-1001", "Racer", "u1001", RaceScene.Wallet, "p1001" },
            new[] { "Token", "UserName", "UserId", "WalletAddress", "UserProgressId" }.Select(k => PlayerPrefs.GetString(k)));
        Assert.Equal(("Racer", "500", "40"), TopBar());
    }
}
