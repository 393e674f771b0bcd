using TMPro;
using UnityEngine;
using Xunit;

public class AuthTests : BackEndTest
{
    readonly AuthManager auth;

    public AuthTests()
    {
        auth = Build<AuthManager>("AuthManager",
            ("usernameField", Text<TMP_InputField>("Username")), ("emailField", Text<TMP_InputField>("Email")),
            ("passwordField", Text<TMP_InputField>("Password")), ("signUpStatusText", Text<TextMeshProUGUI>("SignUpStatus")),
            ("loginStatusText", Text<TextMeshProUGUI>("LoginStatus")));
        auth.baseUrl = Link().MainServer + "api/public/v0";
        auth.gameObject.SetActive(true);
    }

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

        auth.signUpStatusText.text = "";
        auth.RegisterNewUser();
        Engine.Tick(0.02f);
        Assert.Equal("Signup failed! Please try again", auth.signUpStatusText.text);

        Type("other@example.com", "");
        auth.signUpStatusText.text = "";
        auth.RegisterNewUser();
        Engine.Tick(0.02f);
        Assert.Equal("Signup failed! Please try again", auth.signUpStatusText.text);
    }

    [Fact]
    public void LogInShowsTheServersMessageAndRefusesAWrongPassword()
    {
        Type("racer@example.com", "secret");
        auth.LoginUser();
        Engine.Tick(0.02f);
        Assert.Equal("Login successful", auth.loginStatusText.text);

        Type("racer@example.com", "wrong");
        auth.LoginUser();
        Engine.Tick(0.02f);
        Assert.Equal("Login failed! Please try again", auth.loginStatusText.text);
    }
}
