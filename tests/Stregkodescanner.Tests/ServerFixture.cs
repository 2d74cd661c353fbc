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

        /// <summary>
        /// Starts the app on a new device and logs in through the launcher with the seed user,
        /// leaving the company picked and the app ready to start the job of the Mode setting.
        /// </summary>
        public AndroidDevice.Device LoggedInDevice(params string[] settings)
        {
            var device = new AndroidDevice.Device();
            device.Start();
            Run(device, settings);
            var screen = Run(device, "type edtUsername scanner", "type edtPassword scan123", "tap btnLogin", "pick companyList 0");
            Assert.Contains("btnStart", screen);
            return device;
        }

        /// <summary>
        /// Runs the command lines in order and returns the screen printed after the last one;
        /// a crash inside the app fails the test.
        /// </summary>
        public static string Run(AndroidDevice.Device device, params string[] lines)
        {
            string screen = null;
            foreach (var line in lines)
            {
                screen = device.Run(line);
                Assert.DoesNotContain("!! ", screen);
            }
            return screen;
        }

        public void Dispose() => Server.Stop();
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }
}
