// Stand-in for the Unity engine's web requests (UnityEngine.Networking): real HTTP. When the
// environment variable UNITY_STUB_SERVER is set (for example http://127.0.0.1:5080), it replaces the
// scheme and host of every request, so the game's URLs reach the local server stand-in.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        public byte[] data { get; protected set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) => this.data = data;
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; } = Array.Empty<byte>();
        public string text => Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError
        }

        static readonly HttpClient Client = new();
        internal static int InFlight;
        readonly Dictionary<string, string> _headers = new();

        public string url { get; }
        public string method { get; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri) => new(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public void SetRequestHeader(string name, string value)
        {
            if (value != null) _headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var task = Send();
            return new UnityWebRequestAsyncOperation { finished = () => task.IsCompleted };
        }

        async Task Send()
        {
            Interlocked.Increment(ref InFlight);
            var target = new UriBuilder(url);
            if (Environment.GetEnvironmentVariable("UNITY_STUB_SERVER") is { Length: > 0 } server)
            {
                var local = new Uri(server);
                (target.Scheme, target.Host, target.Port) = (local.Scheme, local.Host, local.Port);
            }
            var request = new HttpRequestMessage(new HttpMethod(method), target.Uri);
            if (uploadHandler != null) request.Content = new ByteArrayContent(uploadHandler.data);
            foreach (var (name, value) in _headers)
                if (!request.Headers.TryAddWithoutValidation(name, value))
                    request.Content?.Headers.TryAddWithoutValidation(name, value);
            try
            {
                using var response = await Client.SendAsync(request);
                if (downloadHandler != null) downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                if (!response.IsSuccessStatusCode) error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
            }
            catch (HttpRequestException e)
            {
                result = Result.ConnectionError;
                error = e.Message;
            }
            finally
            {
                Interlocked.Decrement(ref InFlight);
            }
        }

        public void Dispose()
        {
        }
    }
}
