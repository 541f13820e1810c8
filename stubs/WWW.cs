// Stand-in for Unity's WWW download: a real HTTP GET through HttpClient, made at once with a 2 s
// timeout; HttpClient follows the http_proxy setting. As with Unity's download, which ends in a
// later frame, isDone is true from the next frame on.
using System;
using System.Net.Http;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private readonly int frame = Engine.frameCount;

        public WWW(string _url)
        {
            using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(2) }) {
                try {
                    client.GetAsync(_url).Result.EnsureSuccessStatusCode();
                }
                catch (Exception e) {
                    error = (e.InnerException ?? e).Message;
                }
            }
        }

        public bool isDone => Engine.frameCount > frame;

        public string error { get; }

        public void Dispose() { }
    }
}
