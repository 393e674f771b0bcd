// Stand-in for the engine's application: dataPath from the ENGINE_DATA_PATH setting (else the
// working folder), and OpenURL, which logs and records the URL and opens nothing.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath => Environment.GetEnvironmentVariable("ENGINE_DATA_PATH") ?? Directory.GetCurrentDirectory();

        public static void OpenURL(string url)
        {
            Engine.OpenedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }
    }
}
