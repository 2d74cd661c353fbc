/*
 * Service calls that each take a session and a StreamingManagerReuse and differ only in their
 * result: bytes, a long, an error code, or nothing. CallVoid is the only synchronous member.
 */
using System.Threading.Tasks;

namespace Torlatec.Service
{
    public interface ITorlatecService
    {
        Task<byte[]> Call(ZenmeTor.Service.Session ses, Common.StreamingManagerReuse cs);
        Task<long> CallLong(ZenmeTor.Service.Session ses, Common.StreamingManagerReuse cs);
        Task<Torlatec.Common.ErrorCodes> CallErrorCode(ZenmeTor.Service.Session ses, Common.StreamingManagerReuse cs);
        Task<Torlatec.Common.ErrorCodes> CallErrorCodeAsync(ZenmeTor.Service.Session ses, Common.StreamingManagerReuse cs);
        void CallVoid(ZenmeTor.Service.Session ses, Common.StreamingManagerReuse cs);
    }
}
