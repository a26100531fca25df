// Stand-in for the Unity engine's WWW: fetches a URL when it is made, an http(s) address with a GET
// and a file:// address or a plain path by reading the file. `yield return www` goes on in the
// next frame, when error (null on success) and text are set.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    public class WWW : YieldInstruction
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public WWW(string url)
        {
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    using (var response = client.GetAsync(url).Result)
                    {
                        if (response.IsSuccessStatusCode)
                            text = response.Content.ReadAsStringAsync().Result;
                        else
                            error = string.Format("{0} {1}", (int)response.StatusCode, response.ReasonPhrase);
                    }
                }
                else
                {
                    string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                    if (File.Exists(path))
                        text = File.ReadAllText(path);
                    else
                        error = "Couldn't open file " + path;
                }
            }
            catch (Exception e)
            {
                error = (e.InnerException ?? e).Message;
            }
        }

        public string error { get; private set; }

        public string text { get; private set; }
    }
}
