// Replacement for UnityHTTP (namespace HTTP): a request sent over HttpClient on a worker thread;
// Send() gives what a coroutine yields until the response or the exception is there.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityStandIn;

namespace HTTP
{
    public class Response
    {
        public int status { get; internal set; }
        public string Text { get; internal set; }
    }

    public class Request
    {
        private readonly string method;
        private readonly string uri;
        private readonly byte[] bytes;
        private Task task;

        public Request(string method, string uri, byte[] bytes)
        {
            this.method = method;
            this.uri = uri;
            this.bytes = bytes;
        }

        public float timeout;

        public Dictionary<string, string> headers { get; } = new Dictionary<string, string>();

        public Response response { get; private set; }

        public Exception exception { get; private set; }

        public bool isDone
        {
            get { return task != null && task.IsCompleted; }
        }

        public CustomYieldInstruction Send()
        {
            task = Task.Run(Run);
            return new WaitUntil(() => isDone);
        }

        private async Task Run()
        {
            try
            {
                if (!Engine.NetworkOn)
                {
                    throw new HttpRequestException("no network");
                }
                HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), uri);
                if (bytes != null)
                {
                    message.Content = new ByteArrayContent(bytes);
                }
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                    {
                        message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                    }
                }
                using (CancellationTokenSource cts = new CancellationTokenSource(timeout > 0 ? TimeSpan.FromSeconds(timeout) : Timeout.InfiniteTimeSpan))
                {
                    try
                    {
                        HttpResponseMessage reply = await Web.Client.SendAsync(message, cts.Token);
                        response = new Response { status = (int)reply.StatusCode, Text = await reply.Content.ReadAsStringAsync() };
                    }
                    catch (OperationCanceledException) when (cts.IsCancellationRequested)
                    {
                        throw new TimeoutException("The request timed out");
                    }
                }
            }
            catch (Exception ex)
            {
                exception = ex;
            }
        }
    }
}
