// Unity engine stand-in: UnityWebRequest, a real HTTP request made with HttpClient and finished on the engine loop (working replacement).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public partial class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress = 0,
            Success = 1,
            ConnectionError = 2,
            ProtocolError = 3,
            DataProcessingError = 4
        }

        public const string kHttpVerbGET = "GET";

        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };
        private static readonly List<UnityWebRequest> pending = new List<UnityWebRequest>();
        private static bool tickerAdded;

        private Task<Outcome> task;
        private CancellationTokenSource cancel;
        private UnityWebRequestAsyncOperation operation;
        private bool sent;
        private bool disposed;

        private sealed class Outcome
        {
            public byte[] Body;
            public string Error;
            public Result Result;
        }

        public UnityWebRequest() : this(null, kHttpVerbGET)
        {
        }

        public UnityWebRequest(string url) : this(url, kHttpVerbGET)
        {
        }

        public UnityWebRequest(string url, string method) : this(url, method, null, null)
        {
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method ?? kHttpVerbGET;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public UnityWebRequest(Uri uri) : this(uri?.ToString())
        {
        }

        public string url { get; set; }

        public string method { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public string error { get; private set; }

        public Result result { get; private set; } = Result.InProgress;

        public bool isNetworkError => result == Result.ConnectionError;

        public bool isHttpError => result == Result.ProtocolError;

        public bool isDone
        {
            get
            {
                Poll();
                return sent && result != Result.InProgress;
            }
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (disposed)
            {
                throw new InvalidOperationException("The UnityWebRequest has been disposed");
            }
            if (sent)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its fields can no longer be modified");
            }
            sent = true;
            operation = new UnityWebRequestAsyncOperation(this);
            cancel = new CancellationTokenSource();
            task = Run(BuildMessage(), cancel.Token);
            if (!tickerAdded)
            {
                tickerAdded = true;
                EngineLoop.AddTicker(PollAll, TickPhase.Update);
            }
            pending.Add(this);
            return operation;
        }

        public UnityWebRequestAsyncOperation Send()
        {
            return SendWebRequest();
        }

        private HttpRequestMessage BuildMessage()
        {
            // Only absolute http and https URLs produce a message in this stub. Any other URL,
            // such as a file URL that Unity would load, ends as a ConnectionError with "Cannot
            // resolve destination host".
            if (!Uri.TryCreate(url, UriKind.Absolute, out var target) || (target.Scheme != Uri.UriSchemeHttp && target.Scheme != Uri.UriSchemeHttps))
            {
                return null;
            }
            var message = new HttpRequestMessage(new HttpMethod(method), target);
            byte[] body = uploadHandler?.data;
            if (body != null)
            {
                var content = new ByteArrayContent(body);
                string contentType = uploadHandler.contentType;
                if (!string.IsNullOrEmpty(contentType))
                {
                    content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                message.Content = content;
            }
            return message;
        }

        private static async Task<Outcome> Run(HttpRequestMessage message, CancellationToken token)
        {
            if (message == null)
            {
                return new Outcome { Result = Result.ConnectionError, Error = "Cannot resolve destination host" };
            }
            try
            {
                using (message)
                using (var response = await client.SendAsync(message, HttpCompletionOption.ResponseContentRead, token).ConfigureAwait(false))
                {
                    var body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    int code = (int)response.StatusCode;
                    var outcome = new Outcome { Body = body, Result = Result.Success };
                    if (code >= 400)
                    {
                        outcome.Result = Result.ProtocolError;
                        outcome.Error = $"HTTP/1.1 {code} {response.ReasonPhrase}";
                    }
                    return outcome;
                }
            }
            catch (OperationCanceledException)
            {
                return new Outcome { Result = Result.ConnectionError, Error = "Request timeout" };
            }
            catch (HttpRequestException e)
            {
                return new Outcome { Result = Result.ConnectionError, Error = "Cannot connect to destination host: " + e.Message };
            }
        }

        private static void PollAll()
        {
            foreach (var request in pending.ToArray())
            {
                request.Poll();
            }
        }

        private void Poll()
        {
            if (task == null || result != Result.InProgress || !task.IsCompleted)
            {
                return;
            }
            pending.Remove(this);
            Outcome outcome = task.Status == TaskStatus.RanToCompletion
                ? task.Result
                : new Outcome { Result = Result.ConnectionError, Error = task.Exception?.GetBaseException().Message ?? "Request aborted" };
            error = outcome.Error;
            if (outcome.Body != null && downloadHandler != null)
            {
                downloadHandler.ReceiveData(outcome.Body);
            }
            downloadHandler?.Complete();
            result = outcome.Result;
            operation?.Finish();
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            if (sent && result == Result.InProgress)
            {
                cancel?.Cancel();
                pending.Remove(this);
            }
            downloadHandler?.Dispose();
            uploadHandler?.Dispose();
            cancel?.Dispose();
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Get(Uri uri)
        {
            return Get(uri.ToString());
        }
    }

    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; }

        /// <summary>
        /// In this stub progress is fixed at 0.5 until the request is done. Unity's operation
        /// instead follows the transfer.
        /// </summary>
        public override float progress => webRequest.isDone ? 1f : 0.5f;
    }
}
