// Part of the engine stand-in (Unity is not rebuilt): the old WWW web request, made for real through
// HttpClient (GET, or POST when there is post data; the given headers). A coroutine can yield it: it
// waits until the response has arrived.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Runs the request on a shared HttpClient in a background task that sets _done once the
    /// response is read or the request fails; the getters read the shared state under _lock and
    /// report nothing before _done.
    /// </summary>
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_client = new HttpClient();
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private readonly object _lock = new object();
        private volatile bool _done;
        private float _progress;
        private byte[] _bytes = new byte[0];
        private string _error;
        private bool _disposed;

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage request;
            try
            {
                request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            }
            catch (Exception e)
            {
                Fail(e.Message);
                return;
            }
            string contentType = null;
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                        contentType = h.Value;
                    else
                        request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
            }
            _ = Send(request);
        }

        private async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (request)
                using (HttpResponseMessage response = await s_client.SendAsync(request, _cancel.Token).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
                        headers[h.Key] = string.Join(", ", h.Value);
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
                        headers[h.Key] = string.Join(", ", h.Value);
                    lock (_lock)
                    {
                        _bytes = body;
                        if (!response.IsSuccessStatusCode)
                            _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        _progress = 1f;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Fail("Request aborted");
            }
            catch (Exception e)
            {
                Fail(e.InnerException != null ? e.InnerException.Message : e.Message);
            }
            finally
            {
                _done = true;
            }
        }

        private void Fail(string message)
        {
            lock (_lock)
            {
                _error = message;
                _progress = 1f;
            }
            _done = true;
        }

        public override bool keepWaiting
        {
            get { return !_done; }
        }

        public bool isDone
        {
            get { return _done; }
        }

        /// <summary>
        /// Stays at 0 until the request finishes and then jumps to 1, whereas Unity reports the
        /// downloaded fraction as it arrives.
        /// </summary>
        public float progress
        {
            get
            {
                lock (_lock)
                {
                    return _done ? 1f : _progress;
                }
            }
        }

        // null on success; the HTTP status or the failure otherwise.
        public string error
        {
            get
            {
                if (!_done)
                    return null;
                lock (_lock)
                {
                    return _error;
                }
            }
        }

        public byte[] bytes
        {
            get
            {
                if (!_done)
                    return new byte[0];
                lock (_lock)
                {
                    return _bytes;
                }
            }
        }

        /// <summary>
        /// Always decodes as UTF-8, unlike Unity's WWW, which picks the encoding from the
        /// response's charset.
        /// </summary>
        public string text
        {
            get
            {
                if (!_done)
                    return "";
                byte[] b = bytes;
                return b.Length == 0 ? "" : Encoding.UTF8.GetString(b);
            }
        }

        // Aborts a request still running.
        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            if (!_done)
                _cancel.Cancel();
        }
    }
}
