// Stand-in for the MyTimePlan web service, the remote service that the plug-in's
// MyTimePlanConnector (007 Api/MyTimePlanConnector.cs) talks to. It answers the three routes the
// connector calls, under /API/v1, on 127.0.0.1 only, and keeps the events it is sent in memory:
//   GET    /general/poke/SelvoNor/                   200 when the "token" header is right, 401 if not
//   POST   /event/retail/                            stores the JSON array of events it receives
//   DELETE /event/retail/{unit}/{fromMs}/{toMs}/     removes the unit's events in that span
// Every route asks for the token header, which the connector sends with each request.
// Each request and its answer is printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace MyTimePlanService
{
    /// <summary>
    /// One retail event, in the shape MyTimePlanConnector serialises it.
    /// </summary>
    public class RetailEvent
    {
        public int Code { get; set; }

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC (the start of the record's interval).
        /// </summary>
        public double Timestamp { get; set; }

        public int NoOfItems { get; set; }

        public int Amount { get; set; }

        /// <summary>
        /// The unit the event belongs to.
        /// </summary>
        public string Source { get; set; }
    }

    public class MyTimePlanServiceHost : IDisposable
    {
        const string ApiVersion = "API/v1";

        readonly string token;
        readonly List<RetailEvent> events = new List<RetailEvent>();
        HttpListener listener;
        Thread listenThread;

        public MyTimePlanServiceHost(int port, string token)
        {
            Port = port;
            this.token = token;
            Log = Console.Out;
        }

        public int Port { get; }

        /// <summary>
        /// The address to give MyTimePlanConnector as the webservice URL.
        /// </summary>
        public string Url => "http://127.0.0.1:" + Port.ToString(CultureInfo.InvariantCulture) + "/";

        /// <summary>
        /// Where each request and its answer is printed.
        /// </summary>
        public TextWriter Log { get; set; }

        /// <summary>
        /// A copy of the events stored now.
        /// </summary>
        public List<RetailEvent> Events
        {
            get
            {
                lock (events)
                {
                    return events.ToList();
                }
            }
        }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            listenThread = new Thread(Listen) { IsBackground = true };
            listenThread.Start();
        }

        public void Stop()
        {
            if (listener == null)
            {
                return;
            }
            listener.Close();
            listenThread.Join(2000);
            listener = null;
        }

        public void Dispose()
        {
            Stop();
        }

        void Listen()
        {
            HttpListener current = listener;
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = current.GetContext();
                }
                catch (Exception)
                {
                    // The listener was stopped.
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            int status;
            string answer;
            string sent = null;
            try
            {
                status = Answer(request, out answer, out sent);
            }
            catch (Exception ex)
            {
                status = 500;
                answer = ex.Message;
            }

            Log?.WriteLine("{0} {1}{2} -> {3} {4}", request.HttpMethod, request.Url.AbsolutePath, sent == null ? "" : " " + sent, status, answer);

            byte[] body = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        int Answer(HttpListenerRequest request, out string answer, out string sent)
        {
            sent = null;
            string[] path = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            string route = string.Join("/", path.Take(Math.Min(path.Length, 4)));

            bool poke = path.Length == 5 && string.Join("/", path) == ApiVersion + "/general/poke/SelvoNor";
            bool retail = route == ApiVersion + "/event/retail" && (path.Length == 4 || path.Length == 7);
            if (!poke && !retail)
            {
                answer = "no such route";
                return 404;
            }

            if (request.Headers["token"] != token)
            {
                answer = "token refused";
                return 401;
            }

            if (poke && request.HttpMethod == "GET")
            {
                answer = "alive";
                return 200;
            }

            if (retail && path.Length == 4 && request.HttpMethod == "POST")
            {
                string json;
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    json = reader.ReadToEnd();
                }
                sent = json;
                List<RetailEvent> received;
                try
                {
                    received = JsonConvert.DeserializeObject<List<RetailEvent>>(json);
                }
                catch (JsonException ex)
                {
                    answer = "bad events: " + ex.Message;
                    return 400;
                }
                if (received == null)
                {
                    answer = "no events";
                    return 400;
                }
                int count;
                lock (events)
                {
                    events.AddRange(received);
                    count = events.Count;
                }
                answer = string.Format(CultureInfo.InvariantCulture, "stored {0} events ({1} held)", received.Count, count);
                return 200;
            }

            if (retail && path.Length == 7 && request.HttpMethod == "DELETE")
            {
                string unit = path[4];
                double from, to;
                if (!double.TryParse(path[5], NumberStyles.Float, CultureInfo.InvariantCulture, out from) ||
                    !double.TryParse(path[6], NumberStyles.Float, CultureInfo.InvariantCulture, out to))
                {
                    answer = "bad span";
                    return 400;
                }
                int removed;
                int count;
                lock (events)
                {
                    // The end is exclusive: the connector sends the interval's end plus one millisecond.
                    removed = events.RemoveAll(x => x.Source == unit && x.Timestamp >= from && x.Timestamp < to);
                    count = events.Count;
                }
                answer = string.Format(CultureInfo.InvariantCulture, "removed {0} events of unit {1} ({2} held)", removed, unit, count);
                return 200;
            }

            answer = "method not allowed";
            return 405;
        }
    }
}
