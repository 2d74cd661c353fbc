/*
 * Gives the client a WCF connection to the remote service and a sender that packages each request
 * before sending it. TorlatecRemoteService builds or reuses one shared binding and wires
 * completion handlers for the event-based async operations. For non-internal plain-HTTP
 * connections it also loads an RSA public key from an embedded certificate. MellezaRemote turns a
 * StreamingManagerReuse into a byte array, encrypts it and starts an async operation, passing a
 * TaskCompletionSource as user state; the matching handler later settles that source, which
 * completes the returned Task. Void calls choose RSA, session-key or compressed paths by size.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using Torlatec.Common;
using ZenmeTor.Service;
using Torlatec.ClientTools;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Torlatec.Xamarin.FormsAPI.TorlatecService;

namespace Torlatec.Service
{
    internal class TorlatecRemoteService : MellezaWCFServiceClient
    {
        private static Binding serviceBinding = null;
        internal readonly ITorlatecService srv;
        Task<byte[]> certTask;
        internal readonly RSA rsaCryptoService;

        static Binding GetBinding(bool BasicHttp, bool https)
        {
            // The binding is built once and kept in a static field, so the flags of the first call
            // decide the binding for every later instance.
            if (serviceBinding != null)
                return serviceBinding;

            // The non-basic binding sends binary-encoded messages over HTTP or HTTPS with
            // one-minute timeouts and 200 * 1024 * 1024 = 209,715,200 byte buffer and message
            // limits; the basic binding uses the same limits.
            if (BasicHttp == false)
            {
                var customBinding = new CustomBinding();
                customBinding.ReceiveTimeout = new TimeSpan(0, 1, 0);
                customBinding.SendTimeout = new TimeSpan(0, 1, 0);
                customBinding.Elements.Add(new BinaryMessageEncodingBindingElement());
                HttpTransportBindingElement httpTransport;
                if (https)
                    httpTransport = new HttpsTransportBindingElement();
                else
                    httpTransport = new HttpTransportBindingElement();
                httpTransport.MaxBufferSize = 200 * 1024 * 1024;
                httpTransport.MaxReceivedMessageSize = 200 * 1024 * 1024;
                customBinding.Elements.Add(httpTransport);
                serviceBinding = customBinding;
            }
            else
            {
                var HttpBinding = new BasicHttpBinding();
                HttpBinding.ReceiveTimeout = new TimeSpan(0, 1, 0);
                HttpBinding.SendTimeout = new TimeSpan(0, 1, 0);
                HttpBinding.MaxBufferSize = 200 * 1024 * 1024;
                HttpBinding.MaxReceivedMessageSize = 200 * 1024 * 1024;
                serviceBinding = HttpBinding;
            }
            return serviceBinding;
        }

        internal TorlatecRemoteService(string URL, bool BasicHttp, bool InternalCall, bool https) : base(GetBinding(BasicHttp, https), new EndpointAddress(URL))
        {
            // Handlers are attached before any async call can start, so no completion is missed;
            // srv wraps this client and is what callers send requests through.
            C1Completed += ssc_C1Completed;
            C2Completed += ssc_C2Completed;
            C3Completed += ssc_C3Completed;
            C5Completed += ssc_C5Completed;
            X1Completed += ssc_X1Completed;
            X2Completed += ssc_X2Completed;
            X3Completed += ssc_X3Completed;
            srv = new MellezaRemote(this);

            // rsaCryptoService stays null for internal or HTTPS connections, which sends
            // MellezaRemote.CallVoid down the C4 path instead of RSA.
            if (InternalCall == false && https == false)
            {
                // DER-encoded service certificate placeholder
                var arrStr = new byte[] { 0x00 };
                X509Certificate2 x509cert = new X509Certificate2(arrStr);
                rsaCryptoService = x509cert.GetRSAPublicKey();
            }
        }

        internal Task<byte[]> CertificateLoadTask {  get { return certTask; } }

        static void ssc_C1Completed(object sender, C1CompletedEventArgs e)
        {
            // The user state is the TaskCompletionSource that MellezaRemote handed to C1Async. An
            // error takes precedence over cancellation, and the Try methods ignore a second
            // settlement. Every handler below follows this pattern.
            TaskCompletionSource<byte[]> tcs = (TaskCompletionSource<byte[]>)e.UserState;
            if (e.Error != null)
                tcs.TrySetException(e.Error);
            else if (e.Cancelled)
                tcs.TrySetCanceled();
            else
                tcs.TrySetResult(e.Result);
        }

        static void ssc_C2Completed(object sender, C2CompletedEventArgs e)
        {
            TaskCompletionSource<long> tcs = (TaskCompletionSource<long>)e.UserState;
            if (e.Error != null)
                tcs.TrySetException(e.Error);
            else if (e.Cancelled)
                tcs.TrySetCanceled();
            else
                tcs.TrySetResult(e.Result);
        }

        static void ssc_C3Completed(object sender, C3CompletedEventArgs e)
        {
            TaskCompletionSource<ErrorCodes> tcs = (TaskCompletionSource<ErrorCodes>)e.UserState;
            if (e.Error != null)
                tcs.TrySetException(e.Error);
            else if (e.Cancelled)
                tcs.TrySetCanceled();
            else
                tcs.TrySetResult(e.Result);
        }

        static void ssc_C5Completed(object sender, C5CompletedEventArgs e)
        {
            TaskCompletionSource<ErrorCodes> tcs = (TaskCompletionSource<ErrorCodes>)e.UserState;
            if (e.Error != null)
                tcs.TrySetException(e.Error);
            else if (e.Cancelled)
                tcs.TrySetCanceled();
            else
                tcs.TrySetResult(e.Result);
        }

        static void ssc_X1Completed(object sender, X1CompletedEventArgs e)
        {
            TaskCompletionSource<byte[]> tcs = (TaskCompletionSource<byte[]>)e.UserState;
            if (e.Error != null)
                tcs.TrySetException(e.Error);
            else if (e.Cancelled)
                tcs.TrySetCanceled();
            else
                tcs.TrySetResult(e.Result);
        }

        static void ssc_X2Completed(object sender, X2CompletedEventArgs e)
        {
            TaskCompletionSource<long> tcs = (TaskCompletionSource<long>)e.UserState;
            if (e.Error != null)
                tcs.TrySetException(e.Error);
            else if (e.Cancelled)
                tcs.TrySetCanceled();
            else
                tcs.TrySetResult(e.Result);
        }

        static void ssc_X3Completed(object sender, X3CompletedEventArgs e)
        {
            TaskCompletionSource<ErrorCodes> tcs = (TaskCompletionSource<ErrorCodes>)e.UserState;
            if (e.Error != null)
                tcs.TrySetException(e.Error);
            else if (e.Cancelled)
                tcs.TrySetCanceled();
            else
                tcs.TrySetResult(e.Result);
        }
    }

    class MellezaRemote : ITorlatecService
    {
        readonly TorlatecRemoteService serv;
        /// <summary>
        /// Key given to Encryption.Encrypt for requests that are not protected with the session
        /// key.
        /// </summary>
        const int enkey = 0x6361F4E2;
        /// <summary>
        /// CallVoid RSA-encrypts payloads up to this size whole. Larger payloads get a 120-byte
        /// RSA-protected key header, and compression is tried above CompressSize.
        /// </summary>
        const int MaxCryptSize = 160;
        const int CompressSize = 2000;

        internal MellezaRemote(TorlatecRemoteService serv)
        {
            this.serv = serv;
        }

        public byte[] Encrypt(byte[] buf)
        {
            // Requires rsaCryptoService, which exists only for non-internal plain-HTTP
            // connections; uses OAEP padding with SHA-1.
            return serv.rsaCryptoService.Encrypt(buf, RSAEncryptionPadding.OaepSHA1);
        }

        public Task<byte[]> Call(Session ses, StreamingManagerReuse cs)
        {
            var tcs = new TaskCompletionSource<byte[]>();
            // GetBuf consumes and releases cs, so callers must not touch it afterwards; the Task
            // completes when ssc_C1Completed settles tcs.
            var buf = GetBuf(cs, null);
            serv.C1Async(Encryption.Encrypt(buf, enkey), tcs);
            return tcs.Task;
        }

        public Task<long> CallLong(Session ses, StreamingManagerReuse cs)
        {
            var tcs = new TaskCompletionSource<long>();
            var buf = GetBuf(cs, null);
            serv.C2Async(Encryption.Encrypt(buf, enkey), tcs);
            return tcs.Task;
        }

        public Task<ErrorCodes> CallErrorCode(Session ses, StreamingManagerReuse cs)
        {
            var tcs = new TaskCompletionSource<ErrorCodes>();
            var buf = GetBuf(cs, null);
            serv.C3Async(Encryption.Encrypt(buf, enkey), tcs);
            var task = tcs.Task;
            // The continuation passes the result to the session's TestForNotLoggedin, but the
            // original task is returned, so callers do not wait for that check.
            task.ContinueWith((t) => { if (ses != null) ses.TestForNotLoggedin(t.Result); });
            return task;
        }

        public Task<ErrorCodes> CallErrorCodeAsync(Session ses, StreamingManagerReuse cs)
        {
            var tcs = new TaskCompletionSource<ErrorCodes>();
            var buf = GetBuf(cs, null);
            serv.C5Async(Encryption.Encrypt(buf, enkey), tcs);
            var task = tcs.Task;
            task.ContinueWith((t) => { if (ses != null) ses.TestForNotLoggedin(t.Result); });
            return task;
        }

        public void CallVoid(Session ses, StreamingManagerReuse cs)
        {
            if (serv.rsaCryptoService != null)
            {
                // byteCount comes from the write position. For example, 100 bytes go through X4
                // RSA-encrypted whole, while 5000 bytes are split into a 120-byte key and a body.
                int byteCount = cs.position;
                if (byteCount > MaxCryptSize)
                {
                    bool Compressed = false;

                    byte[] DataBuf;
                    var Key = new byte[120];

                    if (byteCount > CompressSize && !cs.NoCompression)
                    {
                        var csTemp = Compression.Compress(cs, 120);
                        // The compressed form is kept only if it saves more than 1000 bytes: a
                        // 5000-byte payload compressing to 3500 is used (4500 < 5000), but one
                        // compressing to 4200 is not (5200 >= 5000).
                        if (csTemp.length + 1000 < byteCount)
                        {
                            // The compressed stream leaves out the first 120 bytes, so they are
                            // copied into Key from the original buffer before that buffer is
                            // released.
                            Array.Copy(cs.GetBuffer(), 0, Key, 0, 120);
                            cs.Release();
                            cs = csTemp;
                            byteCount = cs.length;
                            Compressed = true;
                        }
                        else
                            csTemp.Release();
                    }

                    // In the compressed path the key was taken separately, so the whole stream is
                    // the body. In the plain path GetBuf reads the first 120 bytes into Key and
                    // returns the rest. Either way, the key is RSA-encrypted and the body is
                    // encrypted with the session's DecryptionKey.
                    if (Compressed)
                    {
                        var Buf = GetBuf(cs, null);
                        DataBuf = Encryption.Encrypt(Buf, ses.DecryptionKey);
                        serv.Q4Async(Encrypt(Key), DataBuf);
                    }
                    else
                    {
                        var Buf = GetBuf(cs, Key);
                        DataBuf = Encryption.Encrypt(Buf, ses.DecryptionKey);
                        serv.W4Async(Encrypt(Key), DataBuf);
                    }

                    Common.Utility.ReuseBuffer.ReleaseConditionel(DataBuf);
                }
                else
                {
                    var buf = GetBuf(cs, null);
                    serv.X4Async(Encrypt(buf));
                }
            }
            else
            {
                var buf = GetBuf(cs, null);
                serv.C4Async(Encryption.Encrypt(buf, enkey));
            }
        }

        /// <summary>
        /// Takes ownership of cs: it is rewound, read and released on every path, including the
        /// size-limit throw. A Header's length comes off the front, so a 500-byte stream with a
        /// 120-byte header yields a 380-byte body.
        /// </summary>
        static byte[] GetBuf(StreamingManagerReuse cs, byte[] Header)
        {
            const int MaxSize = 120 * 1024 * 1024;
            int size = cs.length;
            if (size > MaxSize)
            {
                cs.Release();
                throw new TorlatecException("Buffer greather than 120 MB");
            }
            cs.seek(0, System.IO.SeekOrigin.Begin);
            if (Header != null)
            {
                cs.read(Header, 0, Header.Length);
                size -= Header.Length;
            }

            byte[] buf;
            // Bodies of 85,000 bytes or more, which is .NET's large object heap threshold, come
            // from ReuseBuffer when it has one, and such a buffer may be longer than size.
            if (size >= 85000)
            {
                buf = Common.Utility.ReuseBuffer.Get(size, 6);
                if (buf != null)
                {
                    var lenUnused = buf.Length - size;
                    if (lenUnused > 0) // clear unused part of buffer if any. To be safe, we dont want to have errors if someone is decoding buffer and read beyound position instead of length.
                        Array.Clear(buf, size, lenUnused);
                }
                else
                    buf = new byte[size];
            }
            else
                buf = new byte[size];

            cs.read(buf, 0, size);
            cs.Release();
            return buf;
        }
    }
}
