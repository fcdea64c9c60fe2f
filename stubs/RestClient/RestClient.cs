// Stand-in for the Proyecto26 REST client for Unity and its RSG promises: real HTTP over System.Net.Http
// on a background task; the promise settles on the game's frame loop (through EngineHost.Post).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using RSG;
using UnityEngine;

namespace Proyecto26
{
    public class RequestHelper
    {
        public string Uri;
        public string Method = "GET";
        public string BodyString;
    }

    public class ResponseHelper
    {
        public long StatusCode;
        public string Error;
        public string Text;
    }

    public static class RestClient
    {
        static readonly HttpClient s_Http = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        // A network failure or a status >= 400 rejects with an Exception; other answers resolve.
        public static IPromise<ResponseHelper> Request(RequestHelper options)
        {
            var promise = new Promise<ResponseHelper>();
            int generation = EngineHost.s_Generation;
            Interlocked.Increment(ref EngineHost.s_Busy);
            Task.Run(async () =>
            {
                ResponseHelper res = null;
                Exception err = null;
                try { res = await Send(options); }
                catch (Exception e) { err = e; }
                // This rejects with a plain Exception that holds only the status line. The
                // Proyecto26 client rejects with its RequestException, which also carries the
                // status code and the response text, so a handler that looks for that type finds
                // none here.
                if (res != null && res.StatusCode >= 400) err = new Exception(res.Error);
                EngineHost.Post(() =>
                {
                    if (generation != EngineHost.s_Generation) return;
                    if (err != null) promise.Reject(err); else promise.Resolve(res);
                });
                Interlocked.Decrement(ref EngineHost.s_Busy);
            });
            return promise;
        }

        static async Task<ResponseHelper> Send(RequestHelper o)
        {
            // Every request here is cancelled after 30 seconds and then rejects. The Proyecto26
            // client sets no timeout of its own unless the RequestHelper gives one.
            using (var msg = new HttpRequestMessage(new HttpMethod(o.Method ?? "GET"), o.Uri))
            using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(30)))
            {
                if (o.BodyString != null) msg.Content = new StringContent(o.BodyString, Encoding.UTF8, "application/json");
                using (var answer = await s_Http.SendAsync(msg, cts.Token))
                {
                    var data = await answer.Content.ReadAsByteArrayAsync();
                    int code = (int)answer.StatusCode;
                    return new ResponseHelper
                    {
                        StatusCode = code, Text = Encoding.UTF8.GetString(data),
                        Error = code >= 400 ? "HTTP/1.1 " + code + " " + answer.ReasonPhrase : null,
                    };
                }
            }
        }
    }
}

namespace RSG
{
    public interface IPromise
    {
        IPromise Catch(Action<Exception> onRejected);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved, Action<Exception> onRejected);
    }

    public class Promise<T> : IPromise<T>
    {
        int m_State; // 0 pending, 1 resolved, 2 rejected
        T m_Value;
        Exception m_Error;
        readonly List<KeyValuePair<Action<T>, Action<Exception>>> m_Handlers = new List<KeyValuePair<Action<T>, Action<Exception>>>();

        public void Resolve(T value) { if (m_State == 0) { m_State = 1; m_Value = value; Flush(); } }
        public void Reject(Exception e) { if (m_State == 0) { m_State = 2; m_Error = e; Flush(); } }

        void Flush()
        {
            var list = m_Handlers.ToArray();
            m_Handlers.Clear();
            foreach (var h in list) Run(h);
        }
        void Run(KeyValuePair<Action<T>, Action<Exception>> h) { if (m_State == 1) h.Key(m_Value); else h.Value(m_Error); }
        void On(Action<T> ok, Action<Exception> bad)
        {
            var h = new KeyValuePair<Action<T>, Action<Exception>>(ok, bad);
            if (m_State == 0) m_Handlers.Add(h); else Run(h);
        }

        // A handler that runs without throwing resolves the next promise; a throw rejects it.
        static void Settle(Promise p, Action a)
        {
            try { a(); }
            catch (Exception e) { p.Reject(e); return; }
            p.Resolve(null);
        }

        public IPromise Then(Action<T> onResolved, Action<Exception> onRejected)
        {
            var p = new Promise();
            On(v => Settle(p, () => { if (onResolved != null) onResolved(v); }),
               e => { if (onRejected == null) p.Reject(e); else Settle(p, () => onRejected(e)); });
            return p;
        }
        public IPromise Catch(Action<Exception> onRejected) => Then(null, onRejected);
    }

    public class Promise : Promise<object>, IPromise { }
}
