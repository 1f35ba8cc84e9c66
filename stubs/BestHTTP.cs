// Stand-in for the BestHTTP plug-in: a request handed on to HttpClient, its callback run on the
// main thread (the SynchronizationContext the request was sent from).
using System;
using System.Net.Http;
using UnityEngine;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
    public enum HTTPMethods { Get }

    public enum HTTPRequestStates { Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPResponse
    {
        public string DataAsText { get; internal set; }
    }

    public class HTTPRequest
    {
        readonly Uri uri;
        readonly OnRequestFinishedDelegate callback;

        public HTTPRequestStates State { get; private set; }
        public Exception Exception { get; private set; }

        /// <summary>
        /// The method argument is ignored here and every request is sent as GET, whereas BestHTTP
        /// sends the method it is given.
        /// </summary>
        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            this.callback = callback;
        }

        public void Send()
        {
            SynchronizationContext main = SynchronizationContext.Current ?? new SynchronizationContext();
            State = HTTPRequestStates.Processing;
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                try
                {
                    HttpResponseMessage answer = await Engine.http.GetAsync(uri);
                    response = new HTTPResponse { DataAsText = await answer.Content.ReadAsStringAsync() };
                    State = HTTPRequestStates.Finished;
                }
                catch (TaskCanceledException) { State = HTTPRequestStates.TimedOut; }
                catch (Exception e) { Exception = e; State = HTTPRequestStates.Error; }
                main.Post(_ => callback(this, response), null);
            });
        }
    }
}
