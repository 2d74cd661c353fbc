using System.Threading.Tasks;

namespace Torlatec.Service
{
    /// <summary>
    /// Every call takes a session and a reusable streaming manager, and the return type selects
    /// which kind of service reply is read.
    /// </summary>
    public interface ITorlatecService
    {
        Task<byte[]> Call(API.Service.Session ses, Common.StreamingManagerReuse cs);
        Task<long> CallLong(API.Service.Session ses, Common.StreamingManagerReuse cs);
        Task<Torlatec.Common.ErrorCodes> CallErrorCode(API.Service.Session ses, Common.StreamingManagerReuse cs);
        Task<Torlatec.Common.ErrorCodes> CallErrorCodeAsync(API.Service.Session ses, Common.StreamingManagerReuse cs);
        void CallVoid(API.Service.Session ses, Common.StreamingManagerReuse cs);
    }
}
