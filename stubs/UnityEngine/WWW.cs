// Stand-in for Unity's WWW (UnityEngine): file:// URLs are read from disk at once (the query string
// is not part of the path), http:// and https:// are fetched with HttpClient in the background.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        /// <summary>
        /// Requests here fail after 20 s; Unity's WWW has no timeout of its own.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        private volatile bool done;
        private byte[] data = new byte[0];

        public string url { get; private set; }

        /// <summary>Null on success, a message otherwise.</summary>
        public string error { get; private set; }

        public bool isDone { get { return done; } }

        public byte[] bytes { get { return done ? data : new byte[0]; } }

        public string text { get { return done ? Encoding.UTF8.GetString(data) : ""; } }

        /// <summary>A new texture each time: the PNG's size, or Unity's 8 x 8 placeholder for
        /// other data; null until done or after an error.</summary>
        public Texture2D texture
        {
            get
            {
                if (!done || error != null)
                    return null;
                // Only a PNG header's width and height are read here. Unity's WWW also decodes
                // JPG, which this stub turns into the 8 x 8 placeholder.
                return IsPng(data) ? new Texture2D(BigEndian(data, 16), BigEndian(data, 20)) : new Texture2D(8, 8);
            }
        }

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                ReadFile(url.Substring("file://".Length));
            else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                Task.Run(Fetch);
            else
                Finish(null, "Unsupported URL: " + url);
        }

        private void ReadFile(string path)
        {
            int query = path.IndexOfAny(new[] { '?', '#' });
            if (query >= 0)
                path = path.Substring(0, query);
            path = Uri.UnescapeDataString(path);
            try
            {
                Finish(File.ReadAllBytes(path), null);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                Finish(null, "Couldn't open file " + path + ": " + e.Message);
            }
        }

        private async Task Fetch()
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    if (response.IsSuccessStatusCode)
                        Finish(body, null);
                    else
                        Finish(body, (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
            }
        }

        private void Finish(byte[] result, string message)
        {
            data = result ?? new byte[0];
            error = message;
            done = true;
        }

        private static bool IsPng(byte[] b)
        {
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (b.Length < 24)
                return false;
            for (int i = 0; i < signature.Length; i++)
                if (b[i] != signature[i]) return false;
            return true;
        }

        private static int BigEndian(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }
    }
}
