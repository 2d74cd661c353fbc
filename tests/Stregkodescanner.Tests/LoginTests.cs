/*
 * Drives the app's launcher on a simulated Android device through three login attempts against the
 * in-process server. Each step goes through ServerFixture.Run, so a crash printed by the app fails
 * the test as well as a wrong screen.
 */
using Xunit;

namespace Stregkodescanner.Tests
{
    [Collection("server")]
    public class LoginTests
    {
        readonly ServerFixture fx;
        public LoginTests(ServerFixture fx) { this.fx = fx; }

        [Fact]
        public void LauncherRefusesEmptyAndWrongPasswordsAndListsTheCompanies()
        {
            var device = new AndroidDevice.Device();
            Assert.Contains("btnLogin", device.Start());

            // No password is typed here, so the empty password must give the same
            // wrong-user-or-password dialog as a wrong one.
            var screen = ServerFixture.Run(device, "type edtUsername scanner", "tap btnLogin");
            Assert.Contains("UserOrPasswordIsWrong", screen);

            // "press OK" closes the error dialog before the next attempt, and the username typed
            // in the first step is left in place.
            screen = ServerFixture.Run(device, "press OK", "type edtPassword forkert", "tap btnLogin");
            Assert.Contains("UserOrPasswordIsWrong", screen);

            screen = ServerFixture.Run(device, "press OK", "type edtPassword scan123", "tap btnLogin");
            Assert.DoesNotContain("-- dialog --", screen);
            // The companies list numbers entries from 0, which is the index that "pick companyList
            // 0" in the fixture selects.
            Assert.Contains("0: Demo Lager ApS", screen);
        }
    }
}
