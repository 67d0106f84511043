// Stand-in for BestHTTP's HTTPRequest, HTTPMethods and HTTPResponse, over HttpClient. Send starts
// the request on another thread; its answer comes back on the player loop's thread, where the
// Callback is read then (so it may be set after Send) and called with the response, or with null
// when the request failed or timed out, as BestHTTP does.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods
    {
        Post,
    }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public HTTPRequest(Uri uri, HTTPMethods methodType)
        {
            Uri = uri;
            MethodType = methodType;
        }

        public Uri Uri { get; private set; }

        public HTTPMethods MethodType { get; private set; }

        public TimeSpan Timeout = TimeSpan.FromSeconds(60);

        public TimeSpan ConnectTimeout = TimeSpan.FromSeconds(20);

        public OnRequestFinishedDelegate Callback;

        /// <summary>Adds a form field; the fields go as an url-encoded form body.</summary>
        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public HTTPRequest Send()
        {
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                try
                {
                    using (var client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = ConnectTimeout }) { Timeout = Timeout })
                    using (var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri))
                    {
                        if (fields.Count > 0) message.Content = new FormUrlEncodedContent(fields);
                        using (var answer = await client.SendAsync(message))
                            response = new HTTPResponse((int)answer.StatusCode);
                    }
                }
                catch (Exception e)
                {
                    Debug.Log("HTTPRequest to " + Uri + " failed: " + e.Message);
                }
                PlayerLoop.Post(() => { if (Callback != null) Callback(this, response); });
            });
            return this;
        }
    }

    public class HTTPResponse
    {
        internal HTTPResponse(int statusCode) { StatusCode = statusCode; }

        public int StatusCode { get; private set; }

        /// <summary>A 2xx answer, or 304 Not Modified.</summary>
        public bool IsSuccess { get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; } }
    }
}
