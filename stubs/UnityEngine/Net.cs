// Stand-in for the Unity engine (UnityEngine.dll): downloads (WWW, real HTTP requests through
// .NET's HttpClient, which honours the http_proxy setting; file and jar:file reads) and scene loads.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }
    }

    /// <summary>Starts its request at once; a coroutine that yields it waits until it is done.</summary>
    public class WWW : IDisposable
    {
        internal readonly Task m_task;
        private string m_error;
        private byte[] m_bytes;
        private AssetBundle m_bundle;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            m_task = Fetch(url, form);
        }

        private async Task Fetch(string url, WWWForm form)
        {
            try
            {
                if (url.StartsWith("jar:file://"))
                {
                    // An entry of the app's package: jar:file://PACKAGE!/ENTRY
                    int bang = url.IndexOf("!/");
                    using (ZipArchive zip = ZipFile.OpenRead(url.Substring(11, bang - 11)))
                    {
                        ZipArchiveEntry entry = zip.GetEntry(url.Substring(bang + 2));
                        if (entry == null)
                            throw new FileNotFoundException("not found in the package: " + url);
                        MemoryStream ms = new MemoryStream();
                        using (Stream s = entry.Open())
                            s.CopyTo(ms);
                        m_bytes = ms.ToArray();
                    }
                }
                else if (url.StartsWith("file://"))
                {
                    m_bytes = File.ReadAllBytes(url.Substring(7));
                }
                else
                {
                    // A fixed 15-second timeout applies here; Unity's WWW has no timeout of its
                    // own.
                    using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) })
                    using (HttpResponseMessage response = form == null
                        ? await client.GetAsync(url)
                        : await client.PostAsync(url, new FormUrlEncodedContent(form.m_fields)))
                    {
                        m_bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                            m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                m_error = e.Message;
            }
        }

        public bool isDone { get { return m_task.IsCompleted; } }

        public string error { get { return isDone ? m_error : null; } }

        public string text { get { return isDone && m_bytes != null ? Encoding.UTF8.GetString(m_bytes) : string.Empty; } }

        public AssetBundle assetBundle
        {
            get
            {
                if (m_bundle == null && isDone && m_error == null && m_bytes != null)
                    m_bundle = new AssetBundle { m_bytes = m_bytes };
                return m_bundle;
            }
        }

        /// <summary>
        /// Does nothing, so the request runs on, where Unity's Dispose aborts a request that has
        /// not finished.
        /// </summary>
        public void Dispose() { }
    }

    public class AssetBundle : Object
    {
        internal byte[] m_bytes;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        internal string m_scene;

        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get { return m_done; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Progress climbs over frames to 0.9, waits for allowSceneActivation, then the
        /// scene changes.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { m_scene = sceneName };
            EngineHost.SceneLoads.Add(op);
            return op;
        }
    }
}
