// Base of the HTTP stand-ins (eWAY gateway, Messaging API, HtmlToPdf): a listener on localhost answering one request at a time.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace VelteVo.Stubs
{
    public abstract class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        protected StandInServer(string prefix)
        {
            listener.Prefixes.Add(prefix.EndsWith("/") ? prefix : prefix + "/");
        }

        public StandInServer Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try
                {
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    lock (this) Handle(context, body);
                }
                catch (Exception ex)
                {
                    Reply(context, 500, "text/plain", ex.Message);
                }
            }
        }

        protected abstract void Handle(HttpListenerContext context, string body);

        protected static void Reply(HttpListenerContext context, int status, string contentType, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.OutputStream.Close();
        }
    }
}
