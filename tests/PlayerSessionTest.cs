using System.Globalization;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The seeded player's session (GameDataManager with the profile, New_LevelManager), and direct
/// calls to the back end's routes for what other players do.
/// </summary>
public abstract class PlayerSessionTest : BackEndTest
{
    static readonly HttpClient http = new HttpClient();

    /// <summary>The race's session (RaceScene.StartSession), with the profile loaded from the back end.</summary>
    protected GameDataManager StartSession()
    {
        RaceScene.StartSession(Link());
        GameDataManager.instance.PlayerDataUpdate();
        Engine.Tick(0.02f);
        return GameDataManager.instance;
    }

    protected JObject Post(string route, string token, params string[] form)
    {
        var request = new HttpRequestMessage(HttpMethod.Post, $"http://127.0.0.1:{server.Port}/api/{route}")
        {
            Content = new FormUrlEncodedContent(Enumerable.Range(0, form.Length / 2).ToDictionary(i => form[2 * i], i => form[2 * i + 1])),
        };
        if (token != null) request.Headers.Add("Authorization", "Bearer " + token);
        return JObject.Parse(http.Send(request).Content.ReadAsStringAsync().Result);
    }

    /// <summary>Posts a time-attack time for the level as the player with that token.</summary>
    protected void PostTime(string token, string userId, double time, int level = 0) =>
        Post("private/v0/save-time-attack-level", token, "user_id", userId, "level_number", level.ToString(), "time", time.ToString(CultureInfo.InvariantCulture));

    /// <summary>Signs a new player up, logs in and posts a time for the level.</summary>
    protected void Rival(string name, double time, int level = 0)
    {
        Post("public/v0/signUp", null, "email", name + "@example.com", "password", "pw");
        JObject login = Post("public/v0/login", null, "email", name + "@example.com", "password", "pw");
        PostTime((string)login["access_token"], (string)login["data"]["_id"], time, level);
    }
}
