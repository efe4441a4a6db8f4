/*
 * Drives address changes and resets of both Series 8000 device classes against the simulated units
 * of devices.json and checks the results: 0 or true for success, 22 or false for failure. A test
 * that moves a unit resets it at its new address. This restores its devices.json settings for the
 * tests that follow.
 */
using System.Net;
using System.Threading.Tasks;
using NetworkDeviceLibrary.Enums;
using NetworkDeviceLibrary.Utilities;
using Xunit;

namespace NetworkDeviceLibrary.Tests
{
    /// <summary>
    /// The simulated devices of devices.json are shared by the whole test process, so every test
    /// that changes one stays in this class, whose tests run one at a time.
    /// </summary>
    public class DeviceJobTests
    {
        /// <summary>
        /// A device as if found at ip; device id and port 8000 are fixed, and only the address and
        /// credentials vary.
        /// </summary>
        private static Series8000DeviceV2 At(string ip, string login = "admin", string password = "1234")
        {
            return new Series8000DeviceV2(IPAddress.Parse(ip), new byte[6], "127.0.0.1", "255.0.0.0", "NVIP-2DN2001",
                "Camera", "1.0", "1", "8000-0001", 8000, NmsDeviceType.NVIP8000) { Login = login, Password = password };
        }

        /// <summary>
        /// Fixed mask, gateway and first DNS; no second DNS, and login admin.
        /// </summary>
        private static AddressChangeArgs Args(string ip, string password = "1234")
        {
            return new AddressChangeArgs(ip, "255.0.0.0", "127.0.0.1", "127.0.0.53", null, "admin", password, false);
        }

        [Fact]
        public async Task Series8000DeviceChangesAddressThroughTheModifier()
        {
            var device = new Series8000Device(1, "admin", "1234", "127.0.0.11", "255.0.0.0", "127.0.0.1", new byte[6], "8000-0001");

            Assert.Equal(22, await device.ChangeNetworkConfiguration(Args("127.0.0.31", "wrong")));
            Assert.Equal(0, await device.ChangeNetworkConfiguration(Args("127.0.0.31")));
            Assert.True(await At("127.0.0.31").ResetToDefault());
        }

        [Fact]
        public async Task Series8000DeviceResetsAfterLogin()
        {
            // Stored devices get neither address bytes nor a port from their constructor, so the
            // test sets both here.
            var device = new Series8000Device(2, "admin", "wrong", "127.0.0.12", "255.0.0.0", "127.0.0.1", new byte[6], "8000-0002")
            {
                IPArray = new byte[] { 127, 0, 0, 12 },
                DevicePort = 8000
            };

            Assert.False(await device.ResetToDefault());
            // The reset reads Password at call time, so correcting it is enough.
            device.Password = "1234";
            Assert.True(await device.ResetToDefault());
        }

        [Fact]
        public async Task Series8000DeviceV2ChangesAddress()
        {
            Assert.Equal(22, await At("127.0.0.99").ChangeNetworkConfiguration(Args("127.0.0.32")));
            Assert.Equal(0, await At("127.0.0.11").ChangeNetworkConfiguration(Args("127.0.0.32")));
            Assert.True(await At("127.0.0.32").ResetToDefault());
        }

        [Fact]
        public async Task Series8000DeviceV2Resets()
        {
            Assert.False(await At("127.0.0.13", password: "wrong").ResetToDefault());
            Assert.True(await At("127.0.0.13").ResetToDefault());
        }
    }
}
