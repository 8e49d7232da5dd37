// Stands in for Unity's web requests (UnityEngine.Networking) and WWWForm: real HTTP through one HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    // Sent url-encoded, or as multipart/form-data once it holds binary data, as Unity does.
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<(string field, byte[] data, string fileName, string mimeType)> files = new List<(string, byte[], string, string)>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            files.Add((fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
        }

        internal HttpContent Content()
        {
            if (files.Count == 0)
                return new FormUrlEncodedContent(fields);
            MultipartFormDataContent multipart = new MultipartFormDataContent();
            foreach (KeyValuePair<string, string> f in fields)
                multipart.Add(new StringContent(f.Value, Encoding.UTF8), "\"" + f.Key + "\"");
            foreach ((string field, byte[] data, string fileName, string mimeType) in files)
            {
                ByteArrayContent part = new ByteArrayContent(data);
                part.Headers.ContentType = new MediaTypeHeaderValue(mimeType);
                part.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "\"" + field + "\"", FileName = "\"" + fileName + "\"" };
                multipart.Add(part);
            }
            return multipart;
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D decoded;

        // Decoded on first read, on the main thread.
        public Texture2D texture
        {
            get
            {
                if (decoded == null && data != null)
                {
                    decoded = new Texture2D(2, 2);
                    decoded.LoadImage(data);
                }
                return decoded;
            }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// HttpClient gives up after its default 100-second timeout, and that shows here as a
        /// network error; Unity's default timeout of 0 lets a request wait indefinitely.
        /// </summary>
        static readonly HttpClient client = new HttpClient();

        public string url;
        public string method;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        HttpContent content;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, "POST") { content = formData.Content() };
        }

        // The request runs on a task; the operation is done when the answer (or the failure) is in.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url) { Content = content };
                    using HttpResponseMessage response = await client.SendAsync(request);
                    downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.Message;
                }
                op.isDone = true;
            });
            return op;
        }

        public void Dispose() => content?.Dispose();
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
        }
    }
}
