/*
 * Stand-in for the Unity engine's WWW, WWWForm and Texture2D. WWW sends its request for real over
 * HTTP or HTTPS from the constructor, so that a caller can poll isDone once a frame.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static HttpClient client = new HttpClient();

        private volatile bool done;
        private string failure;
        private byte[] body = new byte[0];

        /// <summary>
        /// Sends a GET.
        /// </summary>
        public WWW(string url) : this(url, null)
        {
        }

        /// <summary>
        /// Sends a POST of the form, or a GET without one.
        /// </summary>
        public WWW(string url, WWWForm form)
        {
            HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (form != null)
                request.Content = form.ToContent();
            Task.Run(() => Send(request));
        }

        private async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    body = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            done = true;
        }

        /// <summary>
        /// True once the transfer has ended, well or not.
        /// </summary>
        public bool isDone
        {
            get { return done; }
        }

        /// <summary>
        /// Null while running and on success; else the status, such as "404 Not Found", or the
        /// transport error's message.
        /// </summary>
        public string error
        {
            get { return done ? failure : null; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(body); }
        }

        public Texture2D texture
        {
            get { return new Texture2D(body); }
        }
    }

    public class WWWForm
    {
        private List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        private MultipartFormDataContent files;

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            if (files == null)
                files = new MultipartFormDataContent();
            ByteArrayContent file = new ByteArrayContent(contents);
            file.Headers.ContentType = new MediaTypeHeaderValue(mimeType);
            files.Add(file, fieldName, fileName);
        }

        /// <summary>
        /// Fields alone go out url-encoded; with binary data the whole form goes out as multipart.
        /// </summary>
        internal HttpContent ToContent()
        {
            if (files == null)
                return new FormUrlEncodedContent(fields);
            foreach (var field in fields)
                files.Add(new StringContent(field.Value), field.Key);
            return files;
        }
    }

    /// <summary>
    /// No image decoding: it keeps the bytes it was made from.
    /// </summary>
    public class Texture2D
    {
        private byte[] data;

        internal Texture2D(byte[] data)
        {
            this.data = data;
        }

        public byte[] GetRawTextureData()
        {
            return data;
        }
    }
}
