// Stand-in for the Unity engine: UnityEngine.Networking.UnityWebRequest (a GET through HttpClient).
using System;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        Http.Answer answer;

        UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }

        public AsyncOperation SendWebRequest()
        {
            // The GET finishes here, blocking, while Unity's returns at once.
            answer = Http.Get(url);
            return new AsyncOperation();
        }

        public string GetResponseHeader(string name)
        {
            return answer != null && answer.headers.TryGetValue(name, out string value) ? value : null;
        }

        public void Dispose() { }
    }
}
