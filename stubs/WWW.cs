// Stand-in for the Unity 4 engine's (UnityEngine) WWW: a real request (a file at once, HTTP in the background); mapped hosts go to this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Has no AddField or other members, unlike Unity's WWWForm, so a form here carries no data.
    /// </summary>
    public sealed class WWWForm
    {
    }

    public sealed class WWW
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        static Dictionary<string, string> s_HostMap;
        volatile bool m_Done;

        // host -> base URL (http://127.0.0.1:PORT or file:///dir); read from env UNITY_WWW_HOSTS = host=base[,host=base].
        public static Dictionary<string, string> HostMap
        {
            get
            {
                if (s_HostMap == null)
                {
                    s_HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    string env = Environment.GetEnvironmentVariable("UNITY_WWW_HOSTS") ?? "";
                    foreach (string pair in env.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        int eq = pair.IndexOf('=');
                        if (eq > 0)
                        {
                            s_HostMap[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
                        }
                    }
                }
                return s_HostMap;
            }
            set { s_HostMap = value; }
        }

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            Debug.Log("WWW: " + (form == null ? "GET " : "POST ") + url);
            _ = Request(form);
        }

        public string url { get; private set; }
        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return m_Done; } }

        async Task Request(WWWForm form)
        {
            try
            {
                string target = url;
                Uri uri = new Uri(url);
                string mapped;
                if (HostMap.TryGetValue(uri.Host, out mapped))
                {
                    target = mapped.TrimEnd('/') + uri.PathAndQuery;
                }
                Uri targetUri = new Uri(target);
                if (targetUri.IsFile)
                {
                    text = File.ReadAllText(targetUri.LocalPath);
                }
                else
                {
                    HttpResponseMessage response = form == null
                        ? await s_Client.GetAsync(targetUri)
                        : await s_Client.PostAsync(targetUri, new FormUrlEncodedContent(new Dictionary<string, string>()));
                    text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                text = "";
                error = e.Message;
            }
            m_Done = true;
        }
    }
}
