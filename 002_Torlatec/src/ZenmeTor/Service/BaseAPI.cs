/*
 * Provides the shared plumbing for the service API classes. A constructor binds a session and a
 * validated company. Each call starts with InitCall, which requires a logged-in session and
 * records the call id; a subclass fills the stream and sends it through a Call helper over the
 * session's service connection. Responses pass through unpack, which turns a one-byte reply into
 * an error code and decrypts anything longer, and optionally through decompression into entity
 * arrays or readers. _LastError tracks each outcome and mirrors it to the session.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Torlatec.Common;
using Torlatec.Common.Utility;
using Torlatec.DataModel;

namespace ZenmeTor.Service
{
    public abstract class BaseAPI
    {
        public readonly Session session;
        public readonly Company CompanyEntity;
        ErrorCodes __LastError;
        public const TaskCreationOptions TaskCreationOptionsDefault = TaskCreationOptions.None;
        protected internal bool _checkWarning;
        public bool QueryTruncated;
        public bool NoCompression;
        public delegate void ApiCallHandler(BaseAPI sender, Guid method, Task task, object[] args);
        public event ApiCallHandler OnCall;
        /// <summary>
        /// Id of the most recent InitCall on this instance; callEvent passes it to the OnCall
        /// handlers.
        /// </summary>
        Guid CurrentCall;

        public virtual byte Version { get { return 1; } }

        public int CompanyId { get { return CompanyEntity.RowId; } }
        /// <summary>
        /// Setting the current value again does nothing. SlowDown sets session.takecare to 10 and
        /// is stored locally as UserNotLoggedIn. UserNotLoggedIn sets takecare to 1 and updates
        /// only the session's copy. Any other value is stored as given.
        /// </summary>
        protected ErrorCodes _LastError { 
            get { return __LastError; }
            set {
                if (__LastError != value)
                {
                    session._LastError = value;
                    if (value == ErrorCodes.SlowDown)
                    {
                        session.takecare = 10;
                        __LastError = ErrorCodes.UserNotLoggedIn; // we want the user to relogin.
                    }
                    else if (value == ErrorCodes.UserNotLoggedIn)
                        session.takecare = 1;
                    else
                        __LastError = value;
                }
            }
        }

        protected internal bool hasEventHandler { get { return OnCall != null; } }
        protected internal void callEvent(Task task, params object[] args)
        {
            OnCall(this, CurrentCall, task, args);
        }

        /// <summary>
        /// Wraps an error code in an already completed task, so an error can be returned without
        /// sending a call.
        /// </summary>
        protected internal static Task<ErrorCodes> RetErr(ErrorCodes err)
        {
            var tcs = new TaskCompletionSource<ErrorCodes>();
            tcs.TrySetResult(err);
            return tcs.Task;
        }

        /// <summary>
        /// Reads Result by reflection, so a listener given the plain Task from OnCall can get the
        /// value of the underlying Task&lt;T&gt; once it completes.
        /// </summary>
        public async Task<object> GetOnCallResult(Task task)
        {
            await task.ConfigureAwait(false);
            return task.GetType().GetProperty("Result").GetValue(task);
        }

        /// <summary>
        /// Get Active Errors
        /// </summary>
        public Task<StandardError[]> GetErrors()
        {
            return session.GetErrors();
        }

        /// <summary>
        /// Last Error from ZenmeTor execute
        /// </summary>
        public ErrorCodes LastError { get { return __LastError; } }

        /// <summary>
        /// Copies the session, company and OnCall handlers from an existing API, and skips the
        /// GetCompany origin check.
        /// </summary>
        protected internal BaseAPI(BaseAPI api) : this(api.session, api.CompanyEntity, false)
        {
            OnCall = api.OnCall;
        }

        protected internal BaseAPI(Session session, Company CompanyEntity): this(session, CompanyEntity, true)
        {
        }

        /// <summary>
        /// A null company falls back to the session's default. A company not loaded through
        /// GetCompany is replaced by the one Company.Get returns for its RowId, if any. With
        /// checkForCode, the result must then come from GetCompany unless session.NoCheck is set.
        /// </summary>
        protected internal BaseAPI(Session session, Company CompanyEntity, bool checkForCode)
        {
            if (CompanyEntity == null)
            {
                CompanyEntity = session?.DefaultCompany;
            }

            if (CompanyEntity != null)
            {
                if (CompanyEntity.IdKey != 123)
                    throw new TorlatecException("Not a valid Company");
                if (!CompanyEntity.LoadedInGetCompany)
                    CompanyEntity = Company.Get(CompanyEntity.RowId) ?? CompanyEntity;
                if (checkForCode && !(session.NoCheck || CompanyEntity.LoadedInGetCompany))
                    throw new TorlatecException("Company object is not from GetCompany() or OpenCompany()");
            }

            this.CompanyEntity = CompanyEntity;
            this.session = session;
        }

        protected internal void CompanyErr(int CompanyId)
        {
            throw new TorlatecException(string.Format("Api and Classes have different Companies. {0}, {1}", CompanyEntity?.RowId ?? 0, CompanyId));
        }
        protected internal void CompanyErr(TorlatecBaseEntity rec)
        {
            CompanyErr(rec.CompanyId);
        }
        /// <summary>
        /// Null records pass. A record with CompanyId 0 is accepted for any company; otherwise the
        /// id must match, so a company-5 record on a company-7 API throws.
        /// </summary>
        protected internal void CheckCompany(TorlatecBaseEntity rec)
        {
            if (rec != null)
            {
                if (CompanyEntity == null)
                    throw new TorlatecException("Company is not set");
                if (rec.CompanyId + 0 != CompanyId && rec.CompanyId != 0)
                        CompanyErr(rec);
            }
        }
        /// <summary>
        /// Only a positive CompanyId that differs from this API's company is rejected; 0 and
        /// negative ids pass.
        /// </summary>
        protected internal void CheckCompany(TorlatecStreamableEntity rec)
        {
            int comp = (rec as TorlatecBaseEntity).CompanyId;
            if (comp != CompanyId && comp > 0)
                CompanyErr(comp);
        }

        protected internal void MasterErr()
        {
            throw new TorlatecException("SetMaster is not called for this class");
        }

        /// <summary>
        /// A null buffer is recorded as ErrorCodes.Exception. A single byte is the server's error
        /// code. Anything longer counts as success and is decrypted with the session key. Both
        /// failure cases return null, so callers check for null and then read _LastError.
        /// </summary>
        protected internal byte[] unpack(byte[] buf)
        {
            if (buf == null)
            {
                _LastError = ErrorCodes.Exception;
                return null;
            }

            if (buf.Length == 1)
            {
                _LastError = (ErrorCodes)buf[0];
                return null;
            }

            _LastError = ErrorCodes.Succes;
            return Encryption.Decrypt(buf, session.DecryptionKey);
        }

        /// <summary>
        /// Each Call helper copies NoCompression onto the stream first, so the flag's value at call
        /// time applies to that request.
        /// </summary>
        protected internal Task<byte[]> Call(StreamingManagerReuse cs)
        {
            cs.NoCompression = NoCompression;
            return session.ServiceConnection.Call(session, cs);
        }

        protected internal Task<long> CallLong(StreamingManagerReuse cs)
        {
            cs.NoCompression = NoCompression;
            return session.ServiceConnection.CallLong(session, cs);
        }
        protected internal Task<ErrorCodes> CallErrorCode(StreamingManagerReuse cs)
        {
            cs.NoCompression = NoCompression;
            return session.ServiceConnection.CallErrorCode(session, cs);
        }
        protected internal Task<ErrorCodes> CallErrorCodeAsync(StreamingManagerReuse cs)
        {
            cs.NoCompression = NoCompression;
            return session.ServiceConnection.CallErrorCodeAsync(session, cs);
        }
        protected internal void CallVoid(StreamingManagerReuse cs)
        {
            cs.NoCompression = NoCompression;
            session.ServiceConnection.CallVoid(session, cs);
        }

        /// <summary>
        /// When the session is not logged in, this throws and records UserNotLoggedIn before
        /// anything is written. Calls without a company are sent with company id 0.
        /// </summary>
        protected internal StreamingManagerReuse InitCall(Guid callGuid)
        {
            if (!session._LoggendIn)
            {
                _LastError = ErrorCodes.UserNotLoggedIn;
                throw new TorlatecException("User not logged in");
            }
            CurrentCall = callGuid;
            return session.InitCall(callGuid, CompanyEntity != null ? CompanyEntity.RowId : 0, Version);
        }

        /// <summary>
        /// Decodes a query response into an array of SelectType's runtime type. The warning byte is
        /// read after the entities, and only when _checkWarning is set on the Live target. A
        /// NoRights error yields an empty array, so callers see zero rows; any other error gives
        /// null.
        /// </summary>
        protected internal TorlatecStreamableEntity[] UnpackCompression(TorlatecStreamableEntity SelectType, byte[] buf, object ClientParm = null, bool InternalUse = false)
        {
            buf = unpack(buf);
            if (buf != null)
            {
                var _cst = _unpack(buf, CompanyId, session.UseCompression);
                _cst.InternalUse = InternalUse;
                _cst.clientParm = ClientParm;
                _cst.UpdateInto = SelectType;
                _cst.TableCache = Company.GetStandardTableCache(CompanyId);
                var res = _cst.ToArray(SelectType.GetType());
                if (res != null && _checkWarning && session.Connection.Target == APITarget.Live)
                    session.takecare = _cst.readByte();
                QueryTruncated = _cst.QueryTruncated;
                _cst.Release();
                return res;
            }
            if (_LastError == ErrorCodes.NoRights)
                return (TorlatecStreamableEntity[])Array.CreateInstance(SelectType.GetType(), 0);
            return null;
        }

        /// <summary>
        /// With compression on, four leading zero bytes mark an uncompressed payload, which is read
        /// after skipping them. Any non-zero byte among the first four sends the buffer to
        /// Decompress, so the buffer needs at least four bytes in this mode.
        /// </summary>
        static StreamingManagerReuse _unpack(byte[] buf, int CompanyId, bool UseCompression)
        {
            if (UseCompression)
            {
                if (buf[0] != 0 || buf[1] != 0 || buf[2] != 0 || buf[3] != 0)
                {
                    return Decompress.run(buf, CompanyId);
                }
                else
                {
                    var dp = StreamingManagerReuse.Create(CompanyId, 0, buf);
                    dp.Skip(4);
                    return dp;
                }
            }
            else
                return StreamingManagerReuse.Create(CompanyId, 0, buf);
        }

        /// <summary>
        /// Decodes the same way as UnpackCompression but returns a reader over the stream. On
        /// NoRights, it returns a reader with a null stream instead of null.
        /// </summary>
        protected internal StreamingQueryReader<T> UnpackCompressionReader<T>(Type SelectType, byte[] buf, object ClientParm = null) where T : class, TorlatecStreamableEntity
        {
            buf = unpack(buf);
            if (buf != null)
            {
                var _cst = _unpack(buf, CompanyId, session.UseCompression);
                _cst.clientParm = ClientParm;
                return new StreamingQueryReader<T>(_cst, SelectType);
            }
            if (_LastError == ErrorCodes.NoRights)
                return new StreamingQueryReader<T>(null, SelectType);
            return null;
        }

        /// <summary>
        /// Reports an exception to the Torlatec framework
        /// </summary>
        public void ReportException(Exception ex)
        {
            ReportException(ex, null);
        }

        /// <summary>
        /// Reports an exception to the Torlatec framework
        /// </summary>
        /// <param name="ex">exception</param>
        /// <param name="Comment">Optional Comment, describing the context of the exception</param>
        public void ReportException(Exception ex, string Comment)
        {
            // Sends company id 0 when no company is set, and reports nothing when there is no
            // session.
            session?.ReportException(ex, Comment, CompanyEntity?.CompanyId ?? 0);
        }

        /// <summary>
        /// Set Cache dirty if existing
        /// </summary>
        /// <param name="table">table type</param>
        protected internal void setCacheDirty(Type table)
        {
            var cache = CompanyEntity.GetCache(table);
            if (cache != null)
                cache.IsUpdated = true;
        }
    }
}
