// Stand-in for Unity's web request: a real HTTP GET handed on to HttpClient.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest(string url) : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError
        }

        static readonly HttpClient client = new HttpClient();
        public DownloadHandler downloadHandler;
        public Result result { get; private set; }
        public string error { get; private set; }

        public static UnityWebRequest Get(string uri)
        {
            // Unity's Get attaches a DownloadHandlerBuffer; this one leaves downloadHandler null,
            // so the body is kept only if the caller sets a handler.
            return new UnityWebRequest(uri);
        }

        public void Dispose()
        {
            downloadHandler = null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
            Task.Run(() => Download(operation));
            return operation;
        }

        async Task Download(UnityWebRequestAsyncOperation operation)
        {
            try
            {
                using HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
                if (!response.IsSuccessStatusCode)
                {
                    result = Result.ProtocolError;
                    error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
                    return;
                }
                long length = response.Content.Headers.ContentLength ?? 0;
                using Stream body = await response.Content.ReadAsStreamAsync();
                MemoryStream data = new MemoryStream();
                byte[] buffer = new byte[81920];
                int read;
                while ((read = await body.ReadAsync(buffer)) > 0)
                {
                    data.Write(buffer, 0, read);
                    if (length > 0) operation.m_Progress = (float)data.Length / length;
                }
                if (downloadHandler != null) downloadHandler.data = data.ToArray();
                result = Result.Success;
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e.Message;
            }
            finally
            {
                operation.m_Progress = 1f;
                operation.m_IsDone = true;
            }
        }
    }

    public class UnityWebRequestAsyncOperation
    {
        internal volatile bool m_IsDone;
        internal volatile float m_Progress;

        public bool isDone => m_IsDone;
        public float progress => m_Progress;
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
