// Stand-in for UnityEngine.WWW, not the engine's own class: a synchronous HTTP GET (5 s timeout), sent only
// to the host in the environment variable GAME_WWW_HOST (e.g. "http://127.0.0.1:8123"), which replaces the
// URL's scheme, host and port. Without it the request fails at once, with no network access at all.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        public string url { get; private set; }
        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public override bool keepWaiting { get { return false; } }

        public WWW(string url)
        {
            this.url = url;
            text = "";
            string status;
            string host = Environment.GetEnvironmentVariable("GAME_WWW_HOST");
            if (string.IsNullOrEmpty(host))
            {
                error = "Cannot connect to destination host";
                status = "offline (GAME_WWW_HOST unset)";
            }
            else
            {
                try
                {
                    var target = new Uri(host);
                    var builder = new UriBuilder(url) { Scheme = target.Scheme, Host = target.Host, Port = target.Port };
                    using (var request = new HttpRequestMessage(HttpMethod.Get, builder.Uri))
                    using (var response = client.Send(request))
                    {
                        int code = (int)response.StatusCode;
                        status = code.ToString();
                        if (response.IsSuccessStatusCode)
                        {
                            using (var reader = new StreamReader(response.Content.ReadAsStream()))
                                text = reader.ReadToEnd();
                        }
                        else error = code + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    error = e.Message;
                    status = "failed (" + e.GetType().Name + ")";
                }
            }
            Engine.Record("www: GET " + url + " -> " + status);
        }

        /// <summary>The request is over by the time the constructor returns, so nothing is left to free.</summary>
        public void Dispose() { }
    }
}
