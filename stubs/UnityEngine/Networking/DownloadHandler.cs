// Stand-in for the engine's download handler: the answer's body as text.
namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }
}
