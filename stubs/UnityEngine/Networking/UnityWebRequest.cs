// Stand-in for the engine's web request: a real HTTP request through HttpClient. The
// ENGINE_HOST_MAP setting ("https://game-api.example=http://127.0.0.1:5080;...") maps the hosts
// the code names onto this machine; a request to any other host that is not 127.0.0.1 or
// localhost is refused without being sent. As in the engine, a request can only be made on the
// thread that runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        /// <summary>
        /// Every request times out after 15 seconds here and then fails as a connection error,
        /// while the engine's requests have no timeout unless timeout is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        static readonly List<Task> pending = new List<Task>();

        /// <summary>Where each host the code names is sent; filled from ENGINE_HOST_MAP, and a host may change it.</summary>
        public static readonly Dictionary<string, string> HostMap = ParseHostMap(Environment.GetEnvironmentVariable("ENGINE_HOST_MAP"));

        readonly string method;
        readonly WWWForm form;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        Task task;

        UnityWebRequest(string url, string method, WWWForm form)
        {
            if (System.Threading.Thread.CurrentThread != Engine.mainThread) throw new InvalidOperationException("Create can only be called from the main thread.");
            this.url = url;
            this.method = method;
            this.form = form;
        }

        public string url { get; }

        public Result result { get; private set; } = Result.InProgress;

        public long responseCode { get; private set; }

        public string error { get; private set; }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public bool isDone => task != null && task.IsCompleted;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", null);

        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(uri, "POST", formData);

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Sending again starts a second request, where the engine throws
            // InvalidOperationException for a request that was already sent.
            task = Send();
            lock (pending) pending.Add(task);
            return new UnityWebRequestAsyncOperation { webRequest = this, doneTest = () => isDone };
        }

        async Task Send()
        {
            string target = Route(url);
            if (target == null)
            {
                Fail(Result.ConnectionError, "Cannot resolve destination host");
                return;
            }
            try
            {
                var message = new HttpRequestMessage(new HttpMethod(method), target);
                // A content header such as Content-Type is refused by TryAddWithoutValidation on
                // the request headers and so is dropped silently, while the engine sends it.
                foreach (var h in headers) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                if (form != null) message.Content = new FormUrlEncodedContent(form.fields);
                using (HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false))
                {
                    responseCode = (long)response.StatusCode;
                    downloadHandler.text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (response.IsSuccessStatusCode) result = Result.Success;
                    else Fail(Result.ProtocolError, "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase);
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                Fail(Result.ConnectionError, "Cannot connect to destination host");
            }
        }

        void Fail(Result failure, string message)
        {
            result = failure;
            error = message;
        }

        static string Route(string address)
        {
            foreach (var pair in HostMap)
                if (address.StartsWith(pair.Key, StringComparison.OrdinalIgnoreCase))
                    return pair.Value.TrimEnd('/') + address.Substring(pair.Key.TrimEnd('/').Length);
            if (!Uri.TryCreate(address, UriKind.Absolute, out Uri uri)) return null;
            return uri.Host == "127.0.0.1" || uri.Host == "localhost" ? address : null;
        }

        static Dictionary<string, string> ParseHostMap(string setting)
        {
            var map = new Dictionary<string, string>();
            foreach (string entry in (setting ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = entry.Split('=', 2);
                if (parts.Length == 2) map[parts[0].Trim().TrimEnd('/')] = parts[1].Trim();
            }
            return map;
        }

        /// <summary>Waits for the requests in flight, so that a frame sees every answer that was due.</summary>
        internal static void WaitForAll()
        {
            Task[] inFlight;
            lock (pending)
            {
                inFlight = pending.ToArray();
                pending.Clear();
            }
            if (inFlight.Length > 0) Task.WaitAll(inFlight.Where(t => !t.IsCompleted).ToArray(), TimeSpan.FromSeconds(20));
        }

        /// <summary>
        /// Does nothing here; the engine's Dispose aborts a request still running and frees its
        /// native resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
