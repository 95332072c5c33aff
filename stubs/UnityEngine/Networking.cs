// Stands in for the Unity engine's web request: a real HTTP GET through HttpClient, run to its end
// when it is sent.
using System;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly string uri;
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        UnityWebRequest(string uri)
        {
            this.uri = uri;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        /// <summary>
        /// Any answer, an HTTP error too, is kept as the body; a failed connection is a network error,
        /// an error status an HTTP error.
        /// </summary>
        public UnityWebRequest SendWebRequest()
        {
            try
            {
                HttpResponseMessage response = client.GetAsync(uri).GetAwaiter().GetResult();
                downloadHandler.text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                isHttpError = !response.IsSuccessStatusCode;
                error = isHttpError ? $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}" : null;
            }
            catch (HttpRequestException e)
            {
                isNetworkError = true;
                error = e.Message;
            }
            return this;
        }

        /// <summary>
        /// The answer is read whole when sent, so nothing is left to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
