/*
 * Runs one race against a local back end and turns the outcome into the exit code: 0 once a win or
 * lose panel shows, 1 if none shows within 60 simulated seconds. Main starts the server, points
 * the game's remote hosts at it, sets up the session and loads the scene. Race then advances the
 * engine frame by frame and samples the HUD and results canvas. Show prints a value only when it
 * differs from the last one printed under the same label.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays one race in the engine stand-in: starts the back-end stand-in, makes the player's session,
/// loads the race scene, runs frames of 1/60 s, sends the finish line's triggers as the engine's
/// physics would, and prints what the game logs and shows until the win or lose panel.
/// </summary>
public static class Program
{
    /// <summary>
    /// Fixed step for every tick, so 60 simulated seconds take about 3600 frames no matter how fast
    /// the machine runs.
    /// </summary>
    const float Frame = 1f / 60f;

    public static int Main()
    {
        string portText = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        // An unset or empty variable picks a free port, while a non-numeric value makes int.Parse
        // throw before any server starts.
        int port = string.IsNullOrEmpty(portText) ? Server.GetFreePort() : int.Parse(portText);
        using (var server = new Server(port))
        {
            server.Start();
            string local = "http://127.0.0.1:" + port;
            // Both remote hosts map to the same local server, so game API and payment requests
            // land on it.
            UnityWebRequest.HostMap["https://game-api.example"] = local;
            UnityWebRequest.HostMap["https://payments.example"] = local;
            Console.WriteLine("Back end on " + local);

            RaceScene.Register();
            RaceScene.StartSession(Engine.LoadAsset<LinkContainer>(Path.Combine(AppContext.BaseDirectory, "Link.json")));
            // One frame for the session objects created by StartSession before the race scene
            // replaces the scene.
            Engine.Tick(Frame);
            SceneManager.LoadScene(RaceScene.Name);
            return Race() ? 0 : 1;
        }
    }

    static bool Race()
    {
        var shown = new Dictionary<string, string>();
        // Time only counts frames stepped here; a race that shows no panel by about 60 s ends the
        // loop.
        for (float time = 0f; time < 60f; time += Frame)
        {
            Engine.Tick(Frame);
            // Triggers are sent after the tick, so cars are tested at the positions they reached
            // this frame.
            RaceScene.SendFinishTriggers();
            RaceOverCanvasScript results = UnityEngine.Object.FindObjectOfType<RaceOverCanvasScript>();
            Show(shown, time, "level banner", GameObject.Find("LevelNumber")?.GetComponent<TMP_Text>().text ?? "hidden");
            Show(shown, time, "countdown", RaceScene.CountDownImage.activeSelf ? "shown, playing " + RaceScene.Countdown.GetComponent<AudioSource>().clip.name : "hidden");
            Show(shown, time, "timer", RaceScene.TimerText.gameObject.activeInHierarchy ? RaceScene.TimerText.text : "hidden");
            // Ranks are zero-based, so a car with rank 0 prints as "1. Blaze".
            Show(shown, time, "places", string.Join(", ", RankManager.instance.ranking.OrderBy(r => r.rank).Select(r => (r.rank + 1) + ". " + r.name + (r.PassedFinishline ? " (finished)" : ""))));
            if (results == null) continue;
            Show(shown, time, "results: player time", Engine.Get<TMP_Text>(results, "playerTimeText").text);
            foreach (TMP_Text row in Engine.Get<TMP_Text[]>(results, "aiTimeTexts"))
            {
                Show(shown, time, "results: " + row.name, row.text);
            }
            // The win panel is checked first, and the first active panel ends the race.
            foreach (string panel in new[] { "winPanel", "loosePanel" })
            {
                GameObject outcome = Engine.Get<GameObject>(results, panel);
                if (!outcome.activeSelf) continue;
                int stars = Engine.Get<GameObject[]>(results, "stars").Count(s => s.activeSelf);
                Show(shown, time, panel == "winPanel" ? "WIN" : "LOSE", outcome.GetComponentInChildren<TMP_Text>().text + ", " + stars + " stars");
                return true;
            }
        }
        Console.WriteLine("The race did not end.");
        return false;
    }

    static void Show(Dictionary<string, string> shown, float time, string what, string value)
    {
        // Repeats under the same label are skipped, so each line marks a change, stamped with its
        // frame time.
        if (shown.TryGetValue(what, out string last) && last == value) return;
        shown[what] = value;
        Console.WriteLine("[{0,5:0.00} s] {1}: {2}", time, what, value);
    }
}
