// Part of the stand-in for the ERP server (see Program.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Torlatec.Common;

namespace TorlatecServer
{
    /// <summary>
    /// One logged-in client: the cookie it sends in every header, the key its replies are encrypted with and
    /// whether it asked for compression (then list replies start with 4 zero bytes = not compressed).
    /// </summary>
    public class SessionState
    {
        public byte[] Cookie;
        public int DecryptionKey;
        public bool Compression;
        public ErrorCodes LastError;
        public DateTime LastErrorTime, LastCall = DateTime.UtcNow, PreviousCall = DateTime.UtcNow;
    }

    /// <summary>
    /// The stand-in server: an HttpListener on 127.0.0.1 that reads the library's WCF calls (msbin1 or SOAP 1.1
    /// text) with System.ServiceModel's encoders, decrypts the request stream, reads the header (method Guid,
    /// cookie, message number, company, version), runs the method's handler and writes the reply the
    /// operation expects (C1 bytes, C2 long, C3/C5 ErrorCodes, C4 none).
    /// </summary>
    public class Server
    {
        const int RequestKey = 0x6361F4E2;
        const string Ns = "http://tempuri.org/";

        public readonly Store Store;
        public TextWriter Log;
        public int Port { get; private set; }
        readonly Dictionary<string, SessionState> sessions = new Dictionary<string, SessionState>();
        HttpListener listener;
        readonly MessageEncoder bin = new BinaryMessageEncodingBindingElement().CreateMessageEncoderFactory().Encoder;
        readonly MessageEncoder txt = new TextMessageEncodingBindingElement(MessageVersion.Soap11, Encoding.UTF8).CreateMessageEncoderFactory().Encoder;

        /// <summary>Seed file path; null = seed.json beside the program.</summary>
        public Server(string SeedPath = null)
        {
            Startup.OnLoad();
            Torlatec.ClientTools.DataModel.ClientHelper.Init();
            Store = Store.Load(SeedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
        }

        /// <summary>A loopback port that is free right now.</summary>
        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Start(int port)
        {
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Loop);
        }

        public void Stop()
        {
            var l = listener;
            listener = null;
            l?.Close();
        }

        async Task Loop()
        {
            var l = listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await l.GetContextAsync(); }
                catch (Exception) { break; }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            var resp = ctx.Response;
            try
            {
                byte[] body;
                using (var ms = new MemoryStream())
                {
                    req.InputStream.CopyTo(ms);
                    body = ms.ToArray();
                }
                var ct = req.ContentType ?? "";
                var enc = ct.StartsWith("application/soap+msbin1") ? bin : txt;
                var msg = enc.ReadMessage(new ArraySegment<byte>(body), BufferManager.CreateBufferManager(0, int.MaxValue), ct);
                var action = msg.Headers.Action ?? req.Headers["SOAPAction"]?.Trim('"');
                var op = action.Substring(action.LastIndexOf('/') + 1);
                byte[] y = null;
                using (var r = msg.GetReaderAtBodyContents())
                {
                    r.ReadStartElement(op, Ns);
                    while (r.IsStartElement())
                    {
                        var name = r.LocalName;
                        var b = r.ReadElementContentAsBase64();
                        if (name == "Y")
                            y = b;
                    }
                }
                var result = Dispatch(op, y);
                if (op.EndsWith("4"))
                {
                    resp.StatusCode = 202;
                    resp.Close();
                    return;
                }
                var reply = Message.CreateMessage(msg.Version, msg.Version.Addressing == AddressingVersion.None ? null : action + "Response", new ResultWriter(op, result));
                using (var ms = new MemoryStream())
                {
                    enc.WriteMessage(reply, ms);
                    resp.ContentType = enc.ContentType;
                    resp.StatusCode = 200;
                    var bytes = ms.ToArray();
                    resp.ContentLength64 = bytes.Length;
                    resp.OutputStream.Write(bytes, 0, bytes.Length);
                }
                resp.Close();
            }
            catch (Exception ex)
            {
                Log?.WriteLine("error: " + ex);
                try { resp.StatusCode = 500; resp.Close(); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Decrypts and runs one call; returns what the operation sends back: byte[] (encrypted payload or a
        /// 1-byte error), long, or the ErrorCodes member name.
        /// </summary>
        object Dispatch(string op, byte[] y)
        {
            var call = new Call(this, op);
            object res;
            if (y == null || y.Length < 34)
                res = ErrorCodes.InvalidObject;
            else
            {
                Encryption.Decrypt(y, RequestKey);
                call.R = StreamingManagerReuse.Create(y);
                call.Method = call.R.GetGuid();
                var cookie = call.R.readBytes(16);
                if (cookie.Any(b => b != 0))
                {
                    call.R.readNum(); // message number
                    lock (sessions)
                        sessions.TryGetValue(Convert.ToBase64String(cookie), out call.Session);
                }
                call.CompanyId = call.R.ReadCompany();
                call.Version = call.R.ApiMethodVersion;
                if (call.Session != null)
                {
                    call.Session.PreviousCall = call.Session.LastCall;
                    call.Session.LastCall = DateTime.UtcNow;
                }
                lock (Store.Sync)
                {
                    try { res = Handlers.Run(call); }
                    catch (Exception ex)
                    {
                        Log?.WriteLine("error in " + Handlers.Name(call.Method) + ": " + ex);
                        res = ErrorCodes.Exception;
                    }
                }
                call.R.Release();
                if (call.Session != null && res is ErrorCodes err && err != ErrorCodes.Succes)
                {
                    call.Session.LastError = err;
                    call.Session.LastErrorTime = DateTime.Now;
                }
            }
            Log?.WriteLine(op + " " + Handlers.Name(call.Method) + " company " + call.CompanyId + " -> " + Describe(res));

            var key = call.Session?.DecryptionKey ?? 0;
            switch (op.Substring(0, 1) + op.Substring(op.Length - 1))
            {
                case "C2":
                    return res is long l ? l : res is ErrorCodes e2 ? (long)e2 : 0L;
                case "C3":
                case "C5":
                    return ErrorName(res is ErrorCodes e3 ? e3 : ErrorCodes.Succes);
                default:
                    if (res is ErrorCodes e1)
                        return new byte[] { (byte)e1 };
                    if (res is byte[] b && b.Length > 0)
                        return Encryption.Encrypt(b, key);
                    return res as byte[];
            }
        }

        static string Describe(object res)
        {
            return res is byte[] b ? b.Length + " bytes" : Convert.ToString(res);
        }

        /// <summary>The first declared member name of an ErrorCodes value (aliases share values).</summary>
        static string ErrorName(ErrorCodes e)
        {
            foreach (var f in typeof(ErrorCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
                if ((ErrorCodes)f.GetValue(null) == e)
                    return f.Name;
            return ((long)e).ToString();
        }

        internal SessionState NewSession(int DecryptionKey, bool Compression)
        {
            var s = new SessionState { Cookie = Guid.NewGuid().ToByteArray(), DecryptionKey = DecryptionKey, Compression = Compression };
            s.Cookie[0] |= 1; // never all zero
            lock (sessions)
                sessions[Convert.ToBase64String(s.Cookie)] = s;
            return s;
        }

        internal void EndSession(SessionState s)
        {
            lock (sessions)
                sessions.Remove(Convert.ToBase64String(s.Cookie));
        }

        /// <summary>&lt;OpResponse&gt;&lt;OpResult&gt;…&lt;/OpResult&gt;&lt;/OpResponse&gt; in the operation's namespace.</summary>
        class ResultWriter : BodyWriter
        {
            readonly string op;
            readonly object result;

            public ResultWriter(string op, object result) : base(true)
            {
                this.op = op;
                this.result = result;
            }

            protected override void OnWriteBodyContents(XmlDictionaryWriter w)
            {
                w.WriteStartElement(op + "Response", Ns);
                w.WriteStartElement(op + "Result", Ns);
                if (result == null)
                    w.WriteAttributeString("i", "nil", "http://www.w3.org/2001/XMLSchema-instance", "true");
                else if (result is byte[] b)
                    w.WriteBase64(b, 0, b.Length);
                else
                    w.WriteString(Convert.ToString(result, System.Globalization.CultureInfo.InvariantCulture));
                w.WriteEndElement();
                w.WriteEndElement();
            }
        }
    }
}
