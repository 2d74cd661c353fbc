/*
 * Keeps one client session with a remote service: it logs in, tracks open companies and their
 * rights, and sends API calls that all begin with a common request header. A static dictionary
 * created by Init maps cookie strings to live sessions, so Init must run before any cookie method
 * uses it. Every call goes through InitCall, which throttles, writes the method id, login cookie,
 * message number, company id and version, and returns a stream. The stream is handed to
 * ServiceConnection, and the reply is decrypted by unpack with the DecryptionKey agreed at login.
 * Login state, the last error and the throttle delay are shared through the _LastError setter and
 * TestForNotLoggedin, so any error path can clear the login.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Torlatec.Common;
using Torlatec.Common.User;
using Torlatec.ClientTools;
using Torlatec.ClientTools.DataModel;
using Torlatec.DataModel;
using Torlatec.ClientTools.Page;
using Torlatec.ClientTools.Util;
using Torlatec.Common.Utility;
using Torlatec.Service;

namespace ZenmeTor.Service
{
    public class Session
    {
        #region Private vaiables
        /// <summary>
        /// Shared by all sessions in the process and created once in Init; every read and write
        /// locks the dictionary itself.
        /// </summary>
        static Dictionary<string, Session> userSessions;
        string ThisCookie;
        DateTime lastSessionRequestedOn;
        CompanyInfo[] openCompanies;
        #endregion

        #region Cookie/DefaultCompany
        /// <summary>
        /// Creates the cookie lazily as a new GUID string and registers this session under it, so
        /// later calls return the same value.
        /// </summary>
        public string GetCookie()
        {
            if (ThisCookie == null)
                ThisCookie = Guid.NewGuid().ToString();
            // Throws if Init has not run yet, because userSessions is still null then.
            lock (userSessions)
            {
                Session oldSession;
                // The lookup keeps a second call with the same cookie from making Dictionary.Add
                // throw on a duplicate key.
                if (!userSessions.TryGetValue(ThisCookie, out oldSession))
                    userSessions.Add(ThisCookie, this);
            }
            return ThisCookie;
        }
        /// <summary>
        /// Returns null for an unknown cookie; a hit also stamps lastSessionRequestedOn with the
        /// current UTC time.
        /// </summary>
        public static Session GetSessionFromCookie(string Cookie)
        {
            lock (userSessions)
            {
                Session s;
                if (userSessions.TryGetValue(Cookie, out s))
                {
                    s.lastSessionRequestedOn = DateTime.UtcNow;
                    return s;
                }
            }
            return null;
        }
        /// <summary>
        /// The field is cleared before the entry is removed, so a GetCookie call made after this
        /// creates a fresh GUID rather than reusing the old one.
        /// </summary>
        public void DeleteCookie()
        {
            var cookie = ThisCookie;
            ThisCookie = null;
            if (cookie != null)
            {
                lock (userSessions)
                    userSessions.Remove(cookie);
            }
        }

        #region company methods

        Company _DefaultCompany;
        Company _LastCompany;
        /// <summary>
        /// The getter returns the stored default as is; the setter only changes it when given null
        /// or a company that passes the checks below.
        /// </summary>
        public Company DefaultCompany
        {
            get { return _DefaultCompany; }
            // A non-null value is never stored itself; the matching open instance from
            // GetOpenCompany is stored instead, and when the checks fail the previous default
            // stays unchanged.
            set
            {
                if (value != null)
                {
                    Company oldcomp = GetOpenCompany(value.RowId);
                    if (oldcomp != null && oldcomp.LoadedInGetCompany && oldcomp.IdKey == 123)
                        _DefaultCompany = oldcomp;
                }
                else
                    _DefaultCompany = null;
            }
        }

        /// <summary>
        /// Looks the id up in the open-company list, then returns the instance from the model's
        /// company lookup rather than anything held in the list; returns null when the id was never
        /// opened.
        /// </summary>
        public Company GetOpenCompany(int CompanyId)
        {
            // Reading the field into a local gives a stable array for the loop, because
            // OpenCompany replaces the array instead of growing it in place.
            var comp = openCompanies;
            for (int i = 0; i < comp.Length; ++i)
            {
                if (comp[i].CompanyId == CompanyId)
                    return Torlatec.DataModel.Company.Get(CompanyId);
            }
            return null;
        }

        /// <summary>
        /// Names are compared with ordinal, case-sensitive equality, unlike GetCompany's
        /// case-insensitive name match.
        /// </summary>
        public Company GetOpenCompany(string Name)
        {
            var comp = openCompanies;
            for (int i = 0; i < comp.Length; ++i)
            {
                if (comp[i].Name == Name)
                    return Torlatec.DataModel.Company.Get(comp[i].CompanyId);
            }
            return null;
        }

        /// <summary>
        /// Returns the rights recorded when the company was opened; a null company or one not in
        /// the list yields 0.
        /// </summary>
        public long GetRights(Company Comp)
        {
            if (Comp != null)
            {
                var id = Comp.RowId;
                var openc = openCompanies;
                for (int i = 0; i < openc.Length; ++i)
                {
                    if (openc[i].CompanyId == id)
                        return openc[i].Rights;
                }
            }
            return 0;
        }

        /// <summary>
        /// Forces a server load through GetCompany, then records the company in openCompanies and,
        /// unless SetAsDefault is false, makes it the default without the setter's checks.
        /// </summary>
        public Task<Torlatec.DataModel.Company> OpenCompany(int CompanyId, bool SetAsDefault = true, Company Comp = null)
        {
            var tcs = new TaskCompletionSource<Torlatec.DataModel.Company>(TaskCreationOptions.None);
            // The final true forces a round trip even when a cached company matches, so the rights
            // written below come from the server.
            GetCompany(CompanyId, null, Comp, true).ContinueWith((tr) =>
            {
                if (tr.IsFaulted)
                {
                    tcs.TrySetException(tr.Exception);
                    return;
                }
                Comp = tr.Result;
                // A null result or RowId 0 counts as not loaded: nothing is recorded, and that
                // value is still passed on as the task result.
                if (Comp != null && Comp.RowId != 0)
                {
                    if (SetAsDefault)
                        _DefaultCompany = Comp;
                    var oldcomp = GetOpenCompany(CompanyId);
                    var comp = openCompanies;
                    if (oldcomp == null)
                    {
                        int len = comp.Length;
                        // Array.Resize copies into a new, longer array; the field is only pointed
                        // at it once the new entry is filled, so readers see either the old list
                        // or the full new one.
                        Array.Resize(ref comp, len + 1);
                        comp[len] = new CompanyInfo()
                        {
                            CompanyId = CompanyId,
                            Rights = Comp.Rights,
                            Name = Comp._Name
                        };
                        openCompanies = comp;
                    }
                    else
                        for (int i = 0; i < comp.Length; ++i)
                        {
                            // Only the first matching entry gets the new rights; the loop stops
                            // there.
                            if (comp[i].CompanyId == CompanyId)
                            {
                                comp[i].Rights = Comp.Rights;
                                break;
                            }
                        }
                }
                tcs.TrySetResult(Comp);
            });
            return tcs.Task;
        }
        #endregion

        #endregion

        #region Init
        /// <summary>
        /// Method ids for the fixed calls, set once in Init; other calls build their ids inline.
        /// </summary>
        static Guid GetCompaniesGuid;
        static Guid GetCompanyGuid;
        static Guid ChangepasswordGuid;
        static Guid RequestCompanyAccessGuid;
        static Guid ExceptionGuid;
        static Guid LoggedInGuid;
        static Guid ServerVersionGuid;
        static Guid ExchangeRateGuid;
        internal const byte DefaultVersion = 1;
        public static Session GlobalSession;

        /// <summary>
        /// Runs only once: a non-null userSessions means setup is already done.
        /// </summary>
        internal static void Init()
        {
            if (userSessions != null)
                return;
            Localization.SetLocalizationStrings(null);

            userSessions = new Dictionary<string, Session>();

            // The first two ids are built from numeric GUID fields and the others are parsed from
            // strings; both yield plain 16-byte method ids.
            GetCompaniesGuid = new Guid(unchecked((int)0xB5DF2709), unchecked((short)0xED88), unchecked((short)0x466B), 0xA7, 0xCC, 0x6A, 0xEF, 0xDC, 0xAF, 0x20, 0xB6);
            GetCompanyGuid = new Guid(unchecked((int)0xDFF0430F), unchecked((short)0xDFF2), unchecked((short)0x4522), 0x83, 0xED, 0xF3, 0x3A, 0xD3, 0x54, 0x7D, 0x4E);
            ChangepasswordGuid = new Guid("6193a7d3-5bf8-4073-b6c0-2a7b01bd4a47");
            RequestCompanyAccessGuid = new Guid("3491cb08-aa7f-49a0-9a82-537880705463");
            ExceptionGuid = new Guid("eb855ec6-f994-436e-becc-74f598d6d591");
            LoggedInGuid = new Guid("99827a08-6b37-4829-9d54-5ef4a0b7348b");
            ServerVersionGuid = new Guid("2cdbd65f-a68f-40c1-84d0-6a9b53ce2f5c");
            ExchangeRateGuid = new Guid("ad3bf363-6f65-4472-ad6f-33d8d4a0e32a");
        }

        /// <summary>
        /// Initializes a new instance of Session
        /// </summary>
        public Session(TorlatecConnection Connection)
        {
            // Starting with an empty array lets the lookup loops run before any company is opened.
            openCompanies = new CompanyInfo[0];
            // When a global connection exists it replaces the argument, and the session is marked
            // restricted.
            if (TorlatecConnection.GlobalConnection != null)
            {
                Connection = TorlatecConnection.GlobalConnection;
                restricted = true;
            }
            this.Connection = Connection;
            this.ServiceConnection = Connection.ServiceConnection;
        }

        /// <summary>
        /// When set, login drops MessageUrl, company loads skip user labels and clear the menu, and
        /// AdValidated is forced to true.
        /// </summary>
        internal readonly bool restricted;

        /// <summary>
        /// Decrypts a reply with the current DecryptionKey, so it only works after login has set
        /// the key, or after SetInternalCall or FromArray.
        /// </summary>
        byte[] unpack(byte[] buf)
        {
            return Encryption.Decrypt(buf, DecryptionKey);
        }

        #endregion

        #region Members

        /// <summary>
        /// Specifies a TorlatecConnection to be used during communication with Torlatec.
        /// </summary>
        public readonly TorlatecConnection Connection;

        internal readonly Torlatec.Service.ITorlatecService ServiceConnection;

        /// <summary>
        /// The 16-byte login token from the server, written into every request header; null means
        /// not logged in.
        /// </summary>
        byte[] LoggedInCookie;
        /// <summary>
        /// Derived from the login call key in LoginAsync and used by unpack for every reply after
        /// that.
        /// </summary>
        internal int DecryptionKey;
        /// <summary>
        /// Throttle delay in seconds between calls; 0 turns throttling off in InitCall.
        /// </summary>
        internal byte takecare;
        // Becomes true when the company needs no Active Directory validation or the server reports it as validated.
        public bool AdValidated = false;

        /// <summary>
        /// Sequence number sent with each logged-in request; InitCall bumps it with
        /// Interlocked.Increment.
        /// </summary>
        int MessageNumber;
        /// <summary>
        /// Tick count, taken as an unsigned 32-bit value, before which the next throttled call may
        /// not start.
        /// </summary>
        ulong NextCall;
        /// <summary>
        /// Failed-login penalty in seconds; it grows by one per failure, up to 100.
        /// </summary>
        byte needCheck;
        public bool NoCheck;
        public string MessageUrl;

        public readonly DateTime BuildTime;
        public DateTime ServerBuildTime;
        public int ServerVersion;
        public int ProgramVersion;
        public bool NeedToUpdate;

        /// <summary>
        /// Last error occured when interfacing with the Torlatec API using this instance
        /// </summary>
        public ErrorCodes LastError { get { return __LastError; } }
        private ErrorCodes __LastError;

        protected internal bool _checkWarning;

        /// <summary>
        /// Contains the User object after the user has logged in with success
        /// </summary>
        internal User user;

        /// <summary>
        /// Contains a reference to the preferences of the user as a UserPreference object. The user can change these properties (via clicking the setting icon)
        /// </summary>
        public UserPreference Preference { get { return _Preference; } }
        private UserPreference _Preference;

        /// <summary>
        /// Specifies that the Session uses compression.
        /// </summary>
        public bool UseCompression { get { return _useCompression; } }
        private bool _useCompression;

        /// <summary>
        /// Specifies if the instance has been logged into the Torlatec API
        /// </summary>
        public bool LoggedIn { get { return _LoggendIn; } }

        /// <summary>
        /// The client is initiating a API call. Only used internally.
        /// </summary>
        public void SetInternalCall()
        {
            // Setting the key to 0 makes unpack decrypt later replies with key 0.
            DecryptionKey = 0;
        }

        /// <summary>
        /// After login returns the UID of the user
        /// </summary>
        public int Uid { get { return user.Uid; } }
        
        /// <summary>
        /// Returns the loginId
        /// </summary>
        public string LoginId { get { return user._LoginId; } }
        #endregion
        public User User { get { return user; } }

        public bool Takecare { get { return takecare != 0; } }

        #region InitCall
        /// <summary>
        /// Builds the common request header and returns the stream, which the caller fills with
        /// arguments and hands to ServiceConnection.
        /// </summary>
        internal StreamingManagerReuse InitCall(Guid MethodId, int CompanyId, byte ApiMethodVersion)
        {
            if (takecare != 0)
            {
                // With takecare 2 the delay is 2000 ms. At tick 10000 with NextCall 0, the next
                // slot is 12000; a second call at tick 10500 gets 14000, so calls stay at least
                // the delay apart.
                uint delay = 1000u * takecare;
                ulong next = (uint)Environment.TickCount;
                if (next > NextCall)
                    next += delay;
                else
                    next = NextCall + delay;
                NextCall = next;
                // Blocks the calling thread in 100 ms steps until the slot arrives.
                while (next > (uint)Environment.TickCount)
                    Thread.Sleep(100);
            }

            var cs = StreamingManagerReuse.Create(CompanyId);
            // Header layout: 16 bytes of method id, then 16 bytes of cookie, then the message
            // number only when logged in.
            cs.write(MethodId.ToByteArray(), 0, 16);
            var cookie = LoggedInCookie;
            if (cookie != null)
            {
                cs.write(cookie, 0, 16);
                // Each numbered request gets its own value, and the stream keeps it as well.
                int msgNo = Interlocked.Increment(ref MessageNumber);
                cs.writeNum(msgNo);
                cs.MessageNumber = msgNo;
            }
            else
                cs.FillEmpty(16);
            // Logged out, the cookie slot is 16 filler bytes with no message number, then the
            // company id and version byte come as usual.
            cs.writeNum(CompanyId);
            cs.writeByte(ApiMethodVersion);
            return cs;
        }
        #endregion

        #region LoginSucces
        internal bool _LoggendIn;

        /// <summary>
        /// Writes that match the current value are ignored, so the login check and its notification
        /// run only when the error changes.
        /// </summary>
        internal ErrorCodes _LastError
        {
            get { return __LastError; }
            set
            {
                if (__LastError != value)
                {
                    // A SlowDown reply turns on a one-second throttle and is stored as
                    // UserNotLoggedIn, which also clears the login through TestForNotLoggedin.
                    if (value == ErrorCodes.SlowDown)
                    {
                        takecare = 1;
                        __LastError = ErrorCodes.UserNotLoggedIn;
                        TestForNotLoggedin(ErrorCodes.UserNotLoggedIn);
                    }
                    else
                    {
                        __LastError = value;
                        TestForNotLoggedin(value);
                    }
                }
            }
        }
        #endregion

        #region ToArray & FromArray
        // This is for reuse the session from WCF to ASPNET
        public byte[] ToArray()
        {
            // Serializes enough state to rebuild the session elsewhere; FromArray must read the
            // fields in exactly this order.
            StreamingManagerReuse sm = StreamingManagerReuse.Create();

            StreamingManager.writeNum(MessageNumber, sm);
            StreamingManager.writeNum(DecryptionKey, sm);
            sm.writeByte(_useCompression ? (byte)1 : (byte)0);
            sm.writeByte(_LoggendIn ? (byte)1 : (byte)0);
            // Login-only fields follow the flag byte, so a logged-out snapshot is just two numbers
            // and two bytes.
            if (_LoggendIn)
            {
                sm.write(LoggedInCookie, 0, 16);
                sm.ToStream(user);
                StreamingManager.writeSmallDateTime(ServerBuildTime, sm);
                StreamingManager.writeNum(ServerVersion, sm);
                StreamingManager.writeNum(ProgramVersion, sm);
                sm.writeByte(takecare);
            }
            return sm.ToByteArrayAndExit((byte)0);
        }

        /// <summary>
        /// Restores what ToArray wrote, rebuilding the user from the stream; a logged-out snapshot
        /// leaves LoggedInCookie null.
        /// </summary>
        public void FromArray(byte[] buf)
        {
            StreamingManagerReuse sm = StreamingManagerReuse.Create(buf);
            MessageNumber = (int)StreamingManager.readNum(sm);
            DecryptionKey = (int)StreamingManager.readNum(sm);
            _useCompression = sm.readByte() != 0;
            _LoggendIn = sm.readByte() != 0;
            if (_LoggendIn)
            {
                LoggedInCookie = sm.readBytes(16);
                user = new User();
                sm.ToObject(user);
                ServerBuildTime = StreamingManager.readSmallDateTime(sm);
                ServerVersion = (int)StreamingManager.readNum(sm);
                ProgramVersion = (int)StreamingManager.readNum(sm);
                takecare =  sm.readByte();
            }
            else
                LoggedInCookie = null;
            // Releases the reusable stream after all fields are read.
            sm.Release();
        }
        #endregion

        #region TestForNotLoggedin
        /// <summary>
        /// Always stores the error; only UserNotLoggedIn also clears the login state and raises the
        /// NotLoggedIn notification.
        /// </summary>
        internal void TestForNotLoggedin(ErrorCodes err)
        {
            __LastError = err;
            if (err == ErrorCodes.UserNotLoggedIn)
            {
                _LoggendIn = false;
                LoggedInCookie = null;
                RaiseNotification(UserNotificationType.NotLoggedIn);
            }
        }

        /// <summary>
        /// Builds a GUID from the 16 login bytes; the Guid constructor throws when the cookie is
        /// null, that is when not logged in.
        /// </summary>
        public Guid LogoutCookie { get { return new Guid(LoggedInCookie); } }

        /// <summary>
        /// Event that get fired when the Session needs to notify the client.
        /// </summary>
        public event NotificationHandler NotificationRaised;
        /// <summary>
        /// Raises the NotificationRaised event
        /// </summary>
        /// <param name="Notification"></param>
        public void RaiseNotification(UserNotificationType Notification)
        {
            // Handlers run on the calling thread; with no subscribers nothing happens.
            if (NotificationRaised != null)
                NotificationRaised(Notification);
        }
        #endregion

        #region union call
        #region LogoutAsync
        /// <summary>
        /// Clears local login state and sends a logout call; when the session is not logged in it
        /// returns a null Task rather than a completed one.
        /// </summary>
        public Task LogOut()
        {
            if (_LoggendIn)
            {
                _LoggendIn = false;
                __LastError = ErrorCodes.Succes;
                DeleteCookie();
                // InitCall runs while LoggedInCookie is still set, so the logout request carries
                // the server token; the field is only cleared on the next line.
                var cs = InitCall(new Guid("01E4A552-2FA1-4D9F-9E06-346993E76524"), 0, 1);
                LoggedInCookie = null;
                Torlatec.DataModel.Company.LastCompany = null;
                // The default company and the company list cache are dropped so the next login
                // does not reuse the old user's data.
                _DefaultCompany = null;
                _lastLoaded = null;
                return ServiceConnection.CallErrorCode(this, cs);
            }
            return null;
        }
        #endregion

        #region Login
        /// <summary>
        /// Returns a task that completes with the login result; with the same login id already
        /// logged in and no error, it succeeds at once without a server call.
        /// </summary>
        public Task<ErrorCodes> LoginAsync(string LoginId, string Password, LoginType loginProfile, Guid AccessIdent, Language DefaultLanguage = Language.Default, string OSUser = null)
        {
            if (_LoggendIn && (LastError == ErrorCodes.Succes) && LoggedInCookie != null)
            {
                if (user?._LoginId == LoginId)
                    // this user is in teh server already. This breaks the call.
                    return BaseAPI.RetErr(ErrorCodes.Succes);
            }
            DeleteCookie();
           
            // Compression is asked for only when the local decompressor is implemented, and the
            // choice is stored for ToArray.
            _useCompression = Decompress.Implemented;
            LoginCommon l = new LoginCommon();
            l.LoginId = LoginId;
            l.password = Password;
            l.isEncrypted = true;
            l.loginProfile = loginProfile;
            l.DefaultLanguage = DefaultLanguage;
            l.compression = _useCompression;
            l.ClientAPIVersion = 88;
            l.AccessIdent = AccessIdent;
            // Any earlier server token goes in the login body; the field is then cleared so
            // InitCall writes a logged-out header.
            l.LoggedInCookie = LoggedInCookie;

            LoggedInCookie = null;
            _LoggendIn = false;
            var cs = InitCall(new Guid("E8C46C66-ECB0-43B9-B50F-AC61A131D756"), 0, 1);
            cs.ToStream(l);

            // The call key starts at 15, and each byte of a new GUID is XORed in after a shift of
            // four times its index. If only byte 0 were 1, the key would be 14.
            long callKey = 15;
            {
                // This is to avoid hacking
                var keyBytes = Guid.NewGuid().ToByteArray();
                int i = keyBytes.Length;
                while (--i >= 0)
                {
                    long bits = (long)keyBytes[i] << (i << 2);
                    if (bits != 0)
                        callKey ^= bits;
                }
                // Folds the 64-bit key to 32 bits by XORing its high and low halves; the result
                // becomes the decryption key for all later replies.
                DecryptionKey = (int)(callKey ^ (callKey >> 32));
                cs.writeNum(DecryptionKey);
                // The full key goes to the server so it can echo it back in the reply, which
                // CallLogin checks.
                cs.write(callKey);
                cs.writeNum(++MessageNumber);
                cs.write(OSUser);
                cs.writeByte0();
            }
            var tcs = new TaskCompletionSource<Torlatec.Common.ErrorCodes>(TaskCreationOptions.None);
            // The task returned by LoginAsync is completed inside CallLogin's continuation.
            CallLogin(cs, tcs, callKey);

            return tcs.Task;
        }

        /// <summary>
        /// Sends the login request and reads the reply, whose layout depends on its length.
        /// </summary>
        void CallLogin(StreamingManagerReuse cs, TaskCompletionSource<ErrorCodes> tcs, long callKey)
        {
            ServiceConnection.Call(this, cs).ContinueWith((tr) =>
            {
                // The session stays logged out until the reply has been fully read and checked.
                _LoggendIn = false;
                if (tr.IsFaulted)
                {
                    tcs.TrySetException(tr.Exception);
                    return;
                }

                byte[] buf = tr.Result;
                ErrorCodes err;
                if (buf != null)
                {
                    // A reply longer than four bytes is a full encrypted login record; a shorter
                    // one carries only an error code in its first byte.
                    if (buf.Length > 4)
                    {
                        takecare = 0;

                        // Decrypted with the key set in LoginAsync just before the call.
                        StreamingManagerReuse sm = StreamingManagerReuse.Create(unpack(buf));
                        user = new User();
                        sm.ToObject(user);
                        LoggedInCookie = sm.readBytes(16);
                        ServerBuildTime = StreamingManager.readSmallDateTime(sm);
                        ServerVersion = (int)sm.readNum();
                        ProgramVersion = (int)sm.readNum();
                        NeedToUpdate = sm.readBoolean();
                        var newTakeCare = sm.readByte();
                        err = (LoggedInCookie != null) ? ErrorCodes.Succes : ErrorCodes.NoSucces;

                        // The server's throttle value is applied only against the live target, so
                        // other targets run without delay.
                        if (Connection.Target == APITarget.Live)
                            takecare = newTakeCare;

                        long cookie = sm.readInt64();
                        // The echoed value must equal the call key generated for this login.
                        // Otherwise the login is reported as InvalidObject and the session is
                        // not marked logged in below.
                        if (cookie != callKey)
                            err = ErrorCodes.InvalidObject;                            
                        long flags = sm.readNum();
                        _Preference = new UserPreference() { Flags = flags };
                        // A true flag means a full preference object follows; otherwise only the
                        // flags set above are kept.
                        if (sm.readBoolean())
                            sm.ToObject(_Preference);
                        MessageUrl = sm.readString();
                        if (restricted)
                            MessageUrl = null;

                        // The login counts only if a cookie came back and the echoed key matched,
                        // and the company list cache is reset either way.
                        _LoggendIn = err == ErrorCodes.Succes; _lastLoaded = null;
                        if (!_LoggendIn)
                            LoggedInCookie = null;
                        sm.Release();
                    }
                    else
                    {
                        // These codes raise the failure penalty to at least 30 seconds.
                        err = (ErrorCodes)buf[0];
                        switch (err)
                        {
                            case ErrorCodes.TooManyCallsOpen:
                            case ErrorCodes.AppIdentBlocked:
                            case ErrorCodes.VersionNoLongerSupported:
                            case ErrorCodes.NoRightsToRunApp:
                                needCheck = Math.Max(needCheck, (byte)30);
                                break;
                        }
                    }
                }
                else
                    err = ErrorCodes.NoSucces;
                // Goes through the setter, so a changed error updates the login state and may
                // raise a notification.
                _LastError = err;
                if (err != 0)
                {
                    if (Connection.Target == APITarget.Live)
                    {
                        // Against the live target, any nonzero result throttles further calls by
                        // needCheck seconds. With needCheck 30 the next call waits 30 s and
                        // needCheck becomes 31; it stops growing at 100.
                        takecare = needCheck;
                        if (needCheck < 100)
                            needCheck++;
                    }
                }
                tcs.TrySetResult(err);
            });
        }
        #endregion
        public Task<StandardError[]> GetErrors()
        {
            return GetErrors(__LastError);
        }
        /// <summary>
        /// No call is made after a success: an empty array is returned at once. A failed call
        /// yields null instead of an exception.
        /// </summary>
        public Task<StandardError[]> GetErrors(ErrorCodes lastError)
        {
            if (lastError == ErrorCodes.Succes)
            {
                var tcsDone = new TaskCompletionSource<StandardError[]>();
                tcsDone.TrySetResult(new StandardError[0]);
                return tcsDone.Task;
            }
            var cs = InitCall(new Guid("75BCA852-E972-4936-9068-76514628A92C"), 0, 1);
            var tcs = new TaskCompletionSource<StandardError[]>(TaskCreationOptions.None);
            ServiceConnection.Call(this, cs).ContinueWith((tr) =>
            {
                if (tr.IsFaulted)
                    tcs.TrySetResult(null);
                else
                    tcs.TrySetResult((StandardError[])StreamingManager.ToArray(typeof(StandardError), unpack(tr.Result), 88, 0));
            });
            return tcs.Task;
        }
        #endregion

        #region IsLoggedIn
        /// <summary>
        /// Returns UserNotLoggedIn without a call when the local flag is already false.
        /// </summary>
        public Task<Torlatec.Common.ErrorCodes> IsLoggedIn()
        {
            if (!_LoggendIn)
                return BaseAPI.RetErr(ErrorCodes.UserNotLoggedIn);

            var cs = InitCall(LoggedInGuid, 0, 1);
            var task = ServiceConnection.CallErrorCode(this, cs);
            // The caller gets the original task, so the flag may still be true when its result is
            // first seen; it is cleared only on a UserNotLoggedIn answer.
            task.ContinueWith((tr) =>
            {
                if (!tr.IsFaulted && tr.Result == ErrorCodes.UserNotLoggedIn)
                    _LoggendIn = false;
            });
            return task;
        }
        #endregion

        #region GetServerVersion
        public Task<int> GetServerVersion()
        {
            var tcs = new TaskCompletionSource<int>();
            var cs = InitCall(ServerVersionGuid, 0, 1);
            ServiceConnection.CallLong(this, cs).ContinueWith((tr) =>
            {
                if (tr.IsFaulted)
                    tcs.TrySetException(tr.Exception);
                else
                {
                    // The reply packs two values: the low 32 bits are a packed build date, the
                    // high 32 bits the version. A value of 5 shifted left by 32 gives version 5.
                    long build = tr.Result;
                    ServerBuildTime = SmallDateTime.Unpack((uint)build);
                    ServerVersion = (int)(build >> 32);
                    tcs.TrySetResult(ServerVersion);
                }
            });
            return tcs.Task;
        }
        #endregion

        #region LastActiveMS
        /// <summary>
        /// The header carries company 0, and the company id goes in the body.
        /// </summary>
        public Task<long> LastActiveMS(int CompanyId)
        {
            var cs = InitCall(new Guid("7A221F37-7E63-476D-85D5-D9FF17225E46"), 0, 1);
            cs.writeNum(CompanyId);
            return ServiceConnection.CallLong(this, cs);
        }
        #endregion

        #region ChangePassword
        /// <summary>
        /// A trailing zero byte ends the argument list.
        /// </summary>
        public Task<ErrorCodes> ChangePassword(string OldPsw, string NewPsw)
        {
            var cs = InitCall(ChangepasswordGuid, 0, 1);
            cs.write(OldPsw);
            cs.write(NewPsw);
            cs.writeByte0();

            return ServiceConnection.CallErrorCode(this, cs);
        }
        #endregion

        #region RecoverPassword
        public Task<ErrorCodes> RecoverPassword(string LoginId)
        {
            var cs = InitCall(new Guid("70E44B9E-33FD-4177-81AB-678A0CE2A9CD"), 0, 1);
            cs.write(LoginId);
            return ServiceConnection.CallErrorCode(this, cs);
        }
        #endregion

        #region ValidateToken
        /// <summary>
        /// Comp must not be null, because its CompanyId is read for the header.
        /// </summary>
        public Task<ErrorCodes> ValidateToken(String token, Company Comp)
        {
            var cs = InitCall(new Guid("449AC770-21BA-4A53-BAA0-9FECBAA47890"), Comp.CompanyId, 1);
            cs.write(token);
            return ServiceConnection.CallErrorCode(this, cs);
        }
        #endregion

        #region MessageRecieved
        /// <summary>
        /// The parameter hides the field of the same name; the number sent is the caller's, not the
        /// session counter.
        /// </summary>
        public Task<ErrorCodes> MessageRecieved(int MessageNumber, int CompanyId)
        {
            var cs = InitCall(new Guid("74B9D8F5-1263-4F45-893F-79B41BB9DD26"), CompanyId, 1);
            cs.writeNum(MessageNumber);
            return ServiceConnection.CallErrorCode(this, cs);
        }
        #endregion

        #region SetDefaultCompany
        /// <summary>
        /// Updates the local user record before the call, which is sent without waiting; user must
        /// be set, so this needs a prior login.
        /// </summary>
        public void SetDefaultCompany(int CompanyId)
        {
            var cs = InitCall(new Guid("0ABFAAEB-0B87-43DF-9DC3-6313597727F7"), 0, 1);
            user._DefaultCompany = CompanyId;
            cs.writeNum(CompanyId);
            ServiceConnection.CallVoid(this, cs);
        }
        #endregion

        #region UpdateUserPreference
        /// <summary>
        /// Sends the changed preferences of the current user to the server
        /// </summary>
        public void UpdateUserPreference()
        {
            // Does nothing without preferences or when none have been marked updated.
            if (this.Preference == null || !_Preference.Updated)
                return;
            var sm = StreamingManagerReuse.Create();
            sm.ToStream(_Preference);
            // The preference object is serialized into its own buffer, then sent as one byte block
            // after the flags.
            var buffer = sm.ToByteArrayAndExit((byte)0);
            var cs = InitCall(new Guid("5E41CAE9-21C8-4747-9DA1-BEE5044BEBFC"), 0, 1);
            // The updated mark is cleared before the call goes out, so a change made during the
            // send marks the preferences again.
            _Preference.Updated = false;
            cs.writeNum(_Preference.Flags);

            StreamingManager.writeBytes(buffer, cs);
            ServiceConnection.CallVoid(this, cs);
        }
        #endregion

        #region GetCompany
        /// <summary>
        /// Returns the company from cache or loads it from the server; force skips the cache. When
        /// not logged in, the task resolves to null and the error becomes UserNotLoggedIn.
        /// </summary>
        Task<Company> GetCompany(int CompanyId, string Name, Company Comp, bool force = false)
        {
            if (!_LoggendIn)
            {
                _LastError = ErrorCodes.UserNotLoggedIn;
                var tcsDone = new TaskCompletionSource<Torlatec.DataModel.Company>();
                tcsDone.TrySetResult(null);
                return tcsDone.Task;
            }

            // VERY importan that we first test for default company
            Company loadedCompany = _DefaultCompany ?? Torlatec.DataModel.Company.LastCompany;
            // With an id, the default company is kept only if its id matches, else the model
            // lookup is tried; with id 0, it is kept only if its name matches ignoring case.
            if (CompanyId != 0)
            {
                if (loadedCompany == null || loadedCompany.CompanyId != CompanyId)
                    loadedCompany = Torlatec.DataModel.Company.Get(CompanyId);
            }
            else
            {
                if (loadedCompany != null && String.Compare(loadedCompany._Name, Name, StringComparison.OrdinalIgnoreCase) != 0)
                    loadedCompany = null;
            }

            // A cached match skips the call and marks success.
            if (loadedCompany != null && !force)
            {
                __LastError = ErrorCodes.Succes;
                var tcsDone = new TaskCompletionSource<Torlatec.DataModel.Company>();
                tcsDone.TrySetResult(loadedCompany);
                return tcsDone.Task;
            }
            // A cached company found while forcing becomes the object the reply is read into, so
            // its data is refreshed in place.
            if (Comp == null)
                Comp = loadedCompany;

            // The name is always written; it is null when looking up by id.
            StreamingManagerReuse cs = InitCall(GetCompanyGuid, CompanyId, 1);
            cs.write(Name);

            var tcs = new TaskCompletionSource<Torlatec.DataModel.Company>(TaskCreationOptions.None);
            ServiceConnection.Call(this, cs).ContinueWith((tr) =>
            {
                if (tr.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetException(tr.Exception);
                    return;
                }

                var buf = tr.Result;
                StreamingManagerReuse sm;
                if ((buf != null) && (buf.Length > 1))
                {
                    // Replies of one byte or less are error codes; anything longer is an encrypted
                    // company record.
                    sm = StreamingManagerReuse.Create(CompanyId, 0, unpack(buf));

                    if (Comp == null)
                    {
                        // With force and no instance yet, an open company with this id is reused
                        // before a new client object is made.
                        if (force)
                            Comp = GetOpenCompany(CompanyId);
                        if (Comp == null)
                            Comp = new CompanyClient();
                    }

                    sm.ToObject(Comp);
                    sm.CompanyId = Comp.RowId;

                    Dictionary<int, TableField[]> tableFields = null;
                    int total = 0;
                    int TabelId;
                    // Table field lists come as id and array pairs, ended by a table id of 0;
                    // total counts all fields across the tables.
                    while ((TabelId = (int)sm.readNum()) != 0)
                    {
                        var fields = (TableField[])sm.ToArray(typeof(TableField));
                        if (tableFields == null)
                            tableFields = new Dictionary<int, TableField[]>();
                        total += fields.Length;
                        tableFields.Add(TabelId, fields);
                    }

                    List<TableHeader> userTables = null;
                    // Each user table header follows a nonzero byte, and a zero byte ends the
                    // list.
                    while (sm.readByte() != 0)
                    {
                        var h = new TableHeaderClient();
                        sm.ToObject(h);
                        if (userTables == null)
                            userTables = new List<TableHeader>();
                        userTables.Add(h);
                    }
                    // The user type is rebuilt only when the table count or total field count
                    // differs. With 3 tables and 10 fields held, a reply of 3 tables and 12 fields
                    // forces a rebuild.
                    bool regenerate = (Comp.UserTables == null || (userTables?.Count ?? 0) != Comp.UserTables.Count || total != Comp.CountUserFields);

                    // Each label is a language byte and two strings; the localization is fetched
                    // again only when the language changes between entries.
                    int cnt = (int)sm.readNum();
                    if (cnt > 0)
                    {
                        int langNo = -1;
                        Localization localization = null;
                        while (--cnt >= 0)
                        {
                            byte lang = sm.readByte();
                            if (lang != langNo)
                            {
                                langNo = lang;
                                localization = Localization.GetLocalization((Language)langNo);
                            }
                            // The last argument counts down from the label count to 1. With 3
                            // labels, the first gets 3 and the last gets 1.
                            if (!restricted)
                                localization.AddUserLabel(sm.readString(), sm.readString(), cnt + 1);
                            else
                            {
                                sm.SkipString();
                                sm.SkipString();
                            }
                        }
                    }
                    // A true flag means directory control data follows: client id, tenant id and
                    // the validated state.
                    if (sm.readBoolean())
                    {
                        Comp._HasADControl = true;
                        Comp._ADClientId = sm.GetGuid();
                        Comp._ADTenantId = sm.GetGuid();
                        AdValidated = sm.readBoolean();
                    }
                    else
                        AdValidated = true;
                    sm.Release();

                    // The company is added to the model's registry before the user fields are
                    // applied.
                    Torlatec.DataModel.Company.AddCompany(Comp);
                    if (regenerate)
                    {
                        Comp.SetUserField(tableFields);
                        Comp.UserTables = userTables;
                        Comp.GenerateUserType();
                    }
                    // Marks the company as loaded through this path, which the DefaultCompany
                    // setter requires.
                    Comp.LoadedInGetCompany = true;
                    if (restricted)
                    {
                        Comp.XmlMenu = null;
                        Comp.menuFlags = 0;
                        AdValidated = true;
                    }
                    _LastError = ErrorCodes.Succes;
                }
                else if (buf != null && buf.Length == 1)
                {
                    // A one-byte reply is an error code; the task then resolves to null.
                    Comp = null;
                    _LastError = (ErrorCodes)buf[0];
                }
                else
                    Comp = null;
                tcs.TrySetResult(Comp);
            });
            return tcs.Task;
        }

        /// <summary>
        /// These overloads pass the id or name to the core method; only the three-argument id form
        /// lets the caller force a load.
        /// </summary>
        public Task<Torlatec.DataModel.Company> GetCompany(int CompanyId)
        {
            return GetCompany(CompanyId, null, null);
        }
        public Task<Torlatec.DataModel.Company> GetCompany(int CompanyId, Company Comp)
        {
            return GetCompany(CompanyId, null, Comp);
        }
        public Task<Torlatec.DataModel.Company> GetCompany(int CompanyId, Company Comp, bool ForceLoad)
        {
            return GetCompany(CompanyId, null, Comp, ForceLoad);
        }
        public Task<Torlatec.DataModel.Company> GetCompany(string Name)
        {
            return GetCompany(0, Name, null);
        }
        public Task<Torlatec.DataModel.Company> GetCompany(string Name, Company Comp)
        {
            return GetCompany(0, Name, Comp);
        }
        #endregion

        #region GetCompanies
        /// <summary>
        /// One shared comparer for all sessions, made on first use.
        /// </summary>
        static CompanySort Compsort;
        /// <summary>
        /// Cache of the plain company list, cleared at logout, login, company creation and
        /// ClearCompaniesCache.
        /// </summary>
        Company[] _lastLoaded;

        public void ClearCompaniesCache()
        {
            _lastLoaded = null;
        }

        /// <summary>
        /// Standard 0 asks for the user's own companies; the wrappers use 1 for standard and 2 for
        /// read-only lists by country. CompanyType sets the element type the reply is read into.
        /// </summary>
        internal Task<Company[]> GetCompanies(byte Standard, CountryCode Code, int Uid, Type CompanyType)
        {
            var tcs = new TaskCompletionSource<Torlatec.DataModel.Company[]>(TaskCreationOptions.None);
            // Only the plain request with no filters is served from cache.
            if (Standard == 0 && Uid == 0 && Code == 0 && _lastLoaded != null)
            {
                _LastError = ErrorCodes.Succes;
                tcs.TrySetResult(_lastLoaded);
                return tcs.Task;
            }

            StreamingManagerReuse cs = InitCall(GetCompaniesGuid, 0, 1);
            cs.writeByte(Standard);
            cs.writeByte((byte)Code);
            cs.writeNum(Uid);
            ServiceConnection.Call(this, cs).ContinueWith((tr) =>
            {
                if (tr.IsFaulted)
                {
                    _LastError = ErrorCodes.Exception;
                    tcs.TrySetException(tr.Exception);
                    return;
                }

                ErrorCodes err = ErrorCodes.NoSucces;
                Company[] allCompanies = null;
                var buf = tr.Result;
                if ((buf != null) && (buf.Length > 1))
                {
                    // The array is read as CompanyType, then sorted by name using current culture
                    // and ignoring case.
                    allCompanies = (Company[])StreamingManager.ToArray(CompanyType, unpack(buf), 88, 0);
                    if (allCompanies != null)
                    {
                        if (Compsort == null)
                            Compsort = new CompanySort();
                        Array.Sort(allCompanies, Compsort);
                        err = ErrorCodes.Succes;

                        // Only unfiltered results are cached, matching the check at the top.
                        if (Standard == 0 && Uid == 0 && Code == 0)
                            _lastLoaded = allCompanies;
                    }
                }
                else if (buf != null)
                    err = (ErrorCodes)buf[0];

                _LastError = err;
                tcs.TrySetResult(allCompanies);
            });
            return tcs.Task;
        }

        public Task<Company[]> GetCompanies()
        {
            return GetCompanies(0, 0, 0, typeof(Company));
        }
        /// <summary>
        /// Only the runtime type of the argument is used, so any instance of the wanted subclass
        /// works.
        /// </summary>
        public Task<Company[]> GetCompanies(Company CompanyType)
        {
            return GetCompanies(0, 0, 0, CompanyType.GetType());
        }
        public Task<Company[]> GetStandardCompanies(CountryCode Code)
        {
            return GetCompanies(1, Code, 0, typeof(Company));
        }
        public Task<Company[]> GetReadonlyCompanies(CountryCode Code)
        {
            return GetCompanies(2, Code, 0, typeof(Company));
        }
        #endregion

        #region RequestCompanyAccess
        /// <summary>
        /// The name and the id both go in the body; the id defaults to 0.
        /// </summary>
        public Task<ErrorCodes> RequestCompanyAccess(string CompanyName, int CompanyId = 0)
        {
            StreamingManagerReuse cs = InitCall(RequestCompanyAccessGuid, 0, 1);
            cs.write(CompanyName);
            cs.writeNum(CompanyId);
            return ServiceConnection.CallErrorCode(this, cs);
        }
        #endregion

        #region CreateCompany
        public Task<ErrorCodes> CreateCompany(Company Comp)
        {
            return CreateCompany(Comp, null);
        }

        /// <summary>
        /// Sends the company and, when given, the owning user's Uid; without a user a zero byte
        /// fills that slot.
        /// </summary>
        public Task<ErrorCodes> CreateCompany(Company Comp, User usr)
        {
            StreamingManagerReuse cs = InitCall(new Guid("aa47ab6e-7f33-461c-bb13-e8fad31555df"), 0, 1);
            cs.ToStream(Comp);
            if (usr != null)
                cs.writeNum(usr.Uid);
            else
                cs.writeByte0();

            var tcs = new TaskCompletionSource<Torlatec.Common.ErrorCodes>(TaskCreationOptions.None);
            ServiceConnection.Call(this, cs).ContinueWith((tr) =>
             {
                 if (tr.IsFaulted)
                 {
                     _LastError = ErrorCodes.Exception;
                     tcs.TrySetException(tr.Exception);
                     return;
                 }
                 var buf = tr.Result;
                 ErrorCodes result;
                 if (buf == null)
                     result = ErrorCodes.NoSucces;
                 else if (buf.Length > 1)
                 {
                     // On success the server's record is read back into the same Comp object.
                     var sm = StreamingManagerReuse.Create(unpack(buf));
                     sm.ToObject(Comp);
                     sm.Release();
                     Comp.LoadedInGetCompany = true;
                     // The cached list is dropped so the next GetCompanies call sees the new
                     // company.
                     _lastLoaded = null;
                     result = ErrorCodes.Succes;
                 }
                 else
                     result = (ErrorCodes)buf[0];
                 _LastError = result;
                 tcs.TrySetResult(result);
             });
            return tcs.Task;
        }
        #endregion

        #region ReportException
        /// <summary>
        /// Remember the last reported message and stack trace so repeats can be filtered.
        /// </summary>
        string lastExMessage;
        string lastExStackTrace;
        int ExceptionCnt;

        /// <summary>
        /// Sends an exception report without waiting for the result; any error raised while
        /// reporting is caught and dropped.
        /// </summary>
        public void ReportException(Exception ex, string Comment, int CompanyId)
        {
            try
            {
                String st = null;
                String m = null;
                if (ex != null)
                {
                    // Exceptions of the library's own type are never reported.
                    if (ex is TorlatecException)
                        return;

                    st = ex.StackTrace;
                    m = ex.Message;

                    // One exact message text is ignored.
                    if (m == "En Hwnd på nul er ikke gyldig.")
                        return;

                    if (ex.InnerException != null)
                        m = m + " " + ex.InnerException?.ToString();

                    // Either a matching message or a matching stack trace counts as a repeat.
                    if (m == lastExMessage || st == lastExStackTrace)  // prevent same error to be reported repeatedly
                        return;

                    // Reports longer than 20000 characters in either part are dropped.
                    if (st.Length > 20000 || m.Length > 20000)
                        return;

                    if (m.Contains("MellezaWCFService") || m.Contains("Socket"))
                        return;
                    if (m.Contains("Plugin"))
                        return;
                    lastExMessage = m;
                    lastExStackTrace = st;
                }

                // With no company given, the default company is used when there is one.
                if (CompanyId == 0 && _DefaultCompany != null)
                    CompanyId = _DefaultCompany.RowId;

                // The counter rises even for reports without an exception, and after five attempts
                // the session sends no more reports.
                ExceptionCnt++;
                if (ExceptionCnt > 5)
                    return;
                StreamingManagerReuse cs = InitCall(ExceptionGuid, CompanyId, 1);
                // Comments are cut to 500 characters.
                if (Comment != null && Comment.Length > 500)
                    Comment = Comment.Substring(0, 500);
                cs.write(Comment);
                if (ex != null)
                {
                    cs.write(m);
                    cs.write(st);
                }
                else
                {
                    // With no exception, two zero bytes stand in for the message and stack trace.
                    cs.writeByte0();
                    cs.writeByte0();
                }
                ServiceConnection.CallVoid(this, cs);
            }
            catch (Exception) 
            {
               
            }
        }
        #endregion 

        #region ExchangeRate
        /// <summary>
        /// Asks the server for a rate between two currencies at a given time; the company id
        /// defaults to 0 when none is given.
        /// </summary>
        public Task<double> ExchangeRate(Currencies from, Currencies to, DateTime Time, Company Cmp)
        {
            var tcs = new TaskCompletionSource<double>(TaskCreationOptions.None);
            StreamingManagerReuse cs = InitCall(ExchangeRateGuid, Cmp != null ? Cmp.RowId : 0, 1);
            Torlatec.DataModel.Streaming.writeSmallDate(Time, cs);
            cs.writeByte((byte)from);
            cs.writeByte((byte)to);
            // A fixed 1 ends the request arguments.
            cs.writeByte(1);
            ServiceConnection.CallLong(this, cs).ContinueWith((tr) =>
            {
                // A failed call yields 0 instead of an exception. The server value is scaled by
                // 10^10, so 73500000000 becomes 7.35.
                if (tr.IsFaulted)
                    tcs.TrySetResult(0d);
                else
                    tcs.TrySetResult(tr.Result / 10000000000d);
            });
            return tcs.Task;
        }
        #endregion

        /// <summary>
        /// The name is not assembly-qualified, so Type.GetType only searches the calling assembly
        /// and the core library, and returns null when nothing matches.
        /// </summary>
        public static Type GetBaseTableType(String Name)
        {
            return Type.GetType("Torlatec.DataModel." + Name);
        }

        #region CompanySort Class
        /// <summary>
        /// Orders companies by name using current culture and ignoring case; this is the order
        /// GetCompanies returns.
        /// </summary>
        class CompanySort : IComparer<Company>
        {
            #region IComparer Members

            public int Compare(Company x, Company y)
            {
                return String.Compare(x._Name, y._Name, StringComparison.CurrentCultureIgnoreCase);
            }
            #endregion
        }
        #endregion
    }
}
