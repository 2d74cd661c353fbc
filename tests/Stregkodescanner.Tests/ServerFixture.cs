using Torlatec.Common;
using Torlatec.Common.User;
using Torlatec.DataModel;
using Xunit;
using ZenmeTor.Service;
using ZenmeTor.System;

namespace Stregkodescanner.Tests
{
    /// <summary>
    /// Starts the server stand-in in this process on a free loopback port and points the library
    /// at it. The library keeps process-wide state (the service binding, caches), so every test
    /// that talks to the server belongs to the one "server" collection and runs after the others.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public readonly TorlatecServer.Server Server = new TorlatecServer.Server();

        public ServerFixture()
        {
            Server.Start(TorlatecServer.Server.FreePort());
            Environment.SetEnvironmentVariable(TorlatecConnection.UrlSetting, "http://127.0.0.1:" + Server.Port + "/");
        }

        public async Task<Session> Login(string user = "scanner", string password = "scan123")
        {
            var session = new Session(new TorlatecConnection(APITarget.Live, true));
            var err = await session.LoginAsync(user, password, LoginType.API, Guid.Empty);
            Assert.Equal(ErrorCodes.Succes, err);
            return session;
        }

        public async Task<CrudAPI> Api()
        {
            var session = await Login();
            return new CrudAPI(session, await session.OpenCompany(1, true));
        }

        public void Dispose() => Server.Stop();
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }
}
