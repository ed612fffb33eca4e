// Stand-in for the game's time server (asked by ServerTimeChecker): answers every GET with this machine's UTC time (ISO 8601).
using System;
using System.Net;
using System.Text;

namespace StandIn
{
    public static class TimeServer
    {
        static HttpListener listener;

        // Listens on the address (e.g. "http://127.0.0.1:8089/") until Stop; false if it can't.
        public static bool Start(string url)
        {
            Stop();
            listener = new HttpListener();
            listener.Prefixes.Add(url);
            try { listener.Start(); }
            catch (HttpListenerException) { listener = null; return false; }
            listener.BeginGetContext(Answer, listener);
            return true;
        }

        public static void Stop()
        {
            listener?.Close();
            listener = null;
        }

        static void Answer(IAsyncResult ar)
        {
            var l = (HttpListener)ar.AsyncState;
            HttpListenerContext context;
            try
            {
                context = l.EndGetContext(ar);
                l.BeginGetContext(Answer, l);
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException) { return; }
            byte[] body = Encoding.UTF8.GetBytes(DateTime.UtcNow.ToString("o"));
            context.Response.ContentType = "text/plain";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
