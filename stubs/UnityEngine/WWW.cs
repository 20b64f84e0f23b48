// Stand-in for Unity's WWW: a real asynchronous HTTP GET (HttpClient) that a coroutine can yield on.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();
        private volatile bool done;
        private byte[] data;
        private string errorText;

        // Not Unity: a request whose URL starts with a registered prefix goes to its replacement
        // instead, so runs and tests reach a server on this machine. Set by Redirect, or at start
        // from the environment variable WWW_REDIRECT ("FROM=>TO" pairs separated by ';').
        private static readonly Dictionary<string, string> redirects = ReadRedirects(Environment.GetEnvironmentVariable("WWW_REDIRECT"));

        // Sends URLs that start with fromPrefix to toPrefix; a null toPrefix removes the redirect.
        public static void Redirect(string fromPrefix, string toPrefix)
        {
            lock (redirects)
            {
                if (toPrefix == null) redirects.Remove(fromPrefix);
                else redirects[fromPrefix] = toPrefix;
            }
        }

        public WWW(string url)
        {
            url = Redirected(url);
            Task.Run(() => Fetch(url));
        }

        private static string Redirected(string url)
        {
            lock (redirects)
            {
                foreach (KeyValuePair<string, string> r in redirects)
                    if (url.StartsWith(r.Key, StringComparison.Ordinal))
                        return r.Value + url.Substring(r.Key.Length);
            }
            return url;
        }

        private static Dictionary<string, string> ReadRedirects(string setting)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(setting)) return result;
            foreach (string pair in setting.Split(';'))
            {
                int at = pair.IndexOf("=>", StringComparison.Ordinal);
                if (at > 0) result[pair.Substring(0, at).Trim()] = pair.Substring(at + 2).Trim();
            }
            return result;
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }

        public string error
        {
            get { return done ? errorText : null; }
        }

        public byte[] bytes
        {
            get { return done && data != null ? data : new byte[0]; }
        }

        public string text
        {
            get
            {
                byte[] b = bytes;
                // Skip a UTF-8 byte order mark, as Unity does.
                int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, start, b.Length - start);
            }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D result = new Texture2D(2, 2);
                result.LoadImage(bytes);
                return result;
            }
        }

        public void Dispose()
        {
            if (!done)
            {
                cancellation.Cancel();
            }
        }

        private async Task Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url, cancellation.Token))
                {
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                errorText = e.Message;
            }
            finally
            {
                done = true;
            }
        }
    }
}
