// Stand-in for Unity's engine (UnityEngine): WWW, a real HTTP GET (or file://) that a coroutine can
// yield on; it resumes when the download has ended.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(15) };

        volatile bool done;
        byte[] body = new byte[0];
        string failure;

        public string url { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            Task.Run(() => Download(url));
        }

        async Task Download(string address)
        {
            try
            {
                if (address.StartsWith("file://"))
                {
                    body = File.ReadAllBytes(new Uri(address).LocalPath);
                }
                else
                {
                    using (HttpResponseMessage response = await client.GetAsync(address))
                    {
                        body = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                            failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                failure = e is TaskCanceledException ? "Request timeout" : (e.InnerException ?? e).Message;
            }
            done = true;
        }

        public bool isDone { get { return done; } }

        /// <summary>Null unless the download failed.</summary>
        public string error { get { return done ? failure : null; } }

        public byte[] bytes { get { return body; } }

        public string text { get { return System.Text.Encoding.UTF8.GetString(body); } }

        /// <summary>The downloaded image as a texture; a renderer isn't there, so it is not decoded.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D();
                t.name = url;
                return t;
            }
        }

        /// <summary>Lets go of the downloaded data.</summary>
        public void Dispose()
        {
            body = new byte[0];
        }

        /// <summary>Form-style escaping: a space becomes '+'.</summary>
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}
