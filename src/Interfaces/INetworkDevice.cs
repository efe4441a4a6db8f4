/*
 * Declares the contract for a discovered network device and a separate one for video devices.
 * Address data appears both as raw byte arrays and as read-only string forms. The configuration
 * change reports a numeric status rather than a bool.
 */
using System.Net;
using System.Threading.Tasks;
using NetworkDeviceLibrary.Enums;
using NetworkDeviceLibrary.Utilities;

namespace NetworkDeviceLibrary.Interfaces
{
    public interface INetworkDevice
    {
        long Id { get;}
        IPAddress NetworkCardAddressSource { get; set; }
        byte[] IPArray { get; set; }
        byte[] GatewayArray { get; set; }
        byte[] MaskArray { get; set; }
        byte[] MAC { get; set; }
        string Model { get; set; }
        string DeviceName { get; set; }
        string Firmware { get; set; }
        string Password { get; set; }
        int DeviceTypeInt { get; set; }

        string IPAddress { get; }
        string Gateway { get; }
        string Mask { get; }
        string DisplayedMAC { get; }

        NmsDeviceType NmsDeviceType { get; set; }

        /// <summary>
        /// Series8000DeviceV2 returns 0 on success and 22 when connecting or applying the settings
        /// fails.
        /// </summary>
        Task<int> ChangeNetworkConfiguration(AddressChangeArgs addressChangeArgs);
    }

    public interface IVideoDevice
    {
        string Login { get; set; }
        string OldIPAddress { get; set; }
        byte[] SearchPacket { get; set; }
        ulong GleamId { get; set; }
        string DeviceId { get; set; }
        string NumberChannels { get; set; }
        uint MediaPort { get; set; }
        int SeriesType { get; set; }

        /// <summary>
        /// Series8000DeviceV2 connects with the device's own Login and Password properties for the
        /// reset, not with call arguments.
        /// </summary>
        Task<bool> ResetToDefault();
    }
}
