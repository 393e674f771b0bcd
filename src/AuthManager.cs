/*
 * Sends sign-up and login requests as form posts to baseUrl and shows the server's reply message
 * in the matching status text. The public entry points only start coroutines, so each request runs
 * across frames without blocking the caller. Email and password are read from the input fields
 * when the form is built. A successful login also parses the whole reply into GameDataManager's
 * DataHolder and then calls UpdateProfile on it.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using OpenAI;

public class AuthManager : MonoBehaviour
{
    /// <summary>
    /// Request paths such as /signUp are appended directly, so a trailing slash here would put a
    /// double slash in the posted URL.
    /// </summary>
    public string baseUrl;    

    public TMP_InputField usernameField;
    public TMP_InputField emailField;
    public TMP_InputField passwordField;

    public TextMeshProUGUI signUpStatusText;
    public TextMeshProUGUI loginStatusText;

    /// <summary>
    /// These three values are sent unchanged as the registerWith, loginWith and game form fields.
    /// </summary>
    public string registerWith = "1";
    public string loginWith = "1";
    public string game = "racecade";

    public void RegisterNewUser()
    {
        StartCoroutine(RegisterUserCoroutine());
    }

    public void LoginUser()
    {
        StartCoroutine(UserLogin());
    }

    IEnumerator RegisterUserCoroutine()
    {
        string url = baseUrl + "/signUp";

        WWWForm form = new WWWForm();
        form.AddField("email", emailField.text);
        form.AddField("password", passwordField.text);
        form.AddField("registerWith", registerWith);
        form.AddField("game", game);

        using UnityWebRequest www = UnityWebRequest.Post(url, form);
        // The yield suspends the coroutine until the request completes; the using declaration
        // disposes the request when the coroutine ends.
        yield return www.SendWebRequest();

        if (www.result == UnityWebRequest.Result.Success)
        {
            print(www.downloadHandler.text);

            var jsonResponse = JSON.Parse(www.downloadHandler.text);
            string message = jsonResponse["message"].Value;
            signUpStatusText.text = message;
        }
        else
        {
            Debug.Log(www.error);
            // Any non-Success result, including HTTP error statuses, gets this fixed text instead
            // of the server's reply.
            signUpStatusText.text = "Signup failed! Please try again";
        }
    }

    IEnumerator UserLogin()
    {
        string url = baseUrl + "/login";

        WWWForm form = new WWWForm();
        form.AddField("email", emailField.text);
        form.AddField("password", passwordField.text);
        form.AddField("loginWith", loginWith);
        form.AddField("game", game);

        using UnityWebRequest www = UnityWebRequest.Post(url, form);
        yield return www.SendWebRequest();

        if (www.result == UnityWebRequest.Result.Success)
        {
            print(www.downloadHandler.text);

            var jsonResponse = JSON.Parse(www.downloadHandler.text);
            string message = jsonResponse["message"].Value;
            loginStatusText.text = message;
            // The same reply text is parsed again with JsonUtility, which fills PlayerData_Req by
            // matching field names; the lobby and profile code later read username and other
            // fields from this DataHolder.
            GameDataManager.instance.DataHolder = JsonUtility.FromJson<PlayerData_Req>(www.downloadHandler.text);
            GameDataManager.instance.UpdateProfile();
        }
        else
        {
            Debug.Log(www.error);
            loginStatusText.text = "Login failed! Please try again";
        }
    }
}
