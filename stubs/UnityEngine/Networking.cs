// Stands in for the Unity engine's web request: a real HTTP GET through HttpClient, run to its end
// when it is sent.
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient();
        readonly string uri;
        public bool isNetworkError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        UnityWebRequest(string uri)
        {
            this.uri = uri;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        /// <summary>
        /// Any answer, an HTTP error too, is kept as the body; only a failed connection is a network error.
        /// </summary>
        public UnityWebRequest SendWebRequest()
        {
            try
            {
                downloadHandler.text = client.GetAsync(uri).GetAwaiter().GetResult().Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
            catch (HttpRequestException e)
            {
                isNetworkError = true;
                error = e.Message;
            }
            return this;
        }
    }
}
