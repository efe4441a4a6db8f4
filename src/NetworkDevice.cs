/*
 * Base class for devices: it keeps address, mask, gateway and MAC as byte arrays and renders them
 * as text on demand. The address-change job is left to subclasses, which return 0 on success. One
 * constructor serves devices found on the network and sets address, model and firmware. The other
 * serves stored devices and sets id and password but no address bytes.
 */
using System;
using System.Threading.Tasks;
using NetworkDeviceLibrary.Enums;
using NetworkDeviceLibrary.Interfaces;
using NetworkDeviceLibrary.Utilities;

namespace NetworkDeviceLibrary
{
    [Serializable]
    public abstract class NetworkDevice : INetworkDevice
    {
        /// <summary>
        /// Initializes a device from search results.
        /// </summary>
        protected NetworkDevice(System.Net.IPAddress ip, byte[] mac, string gateway, string mask, string model, string firmware)
        {
            // ip must not be null, or GetAddressBytes throws. Gateway precedes mask in this
            // signature but follows it in the stored-data one.
            IPArray = ip.GetAddressBytes();
            MAC = mac;
            GatewayArray = StaticTools.ObtainArray(gateway);
            MaskArray = StaticTools.ObtainArray(mask);
            Model = model;
            Firmware = firmware;
        }

        /// <summary>
        /// Initializes a device from stored data; IPArray stays unset.
        /// </summary>
        protected NetworkDevice(long id, byte[] mac, string password, string mask, string gateway)
        {
            Id = id;
            MAC = mac;
            Password = password;
            MaskArray = StaticTools.ObtainArray(mask);
            GatewayArray = StaticTools.ObtainArray(gateway);
        }

        /// <summary>
        /// Only the stored-data constructor sets Id; found devices keep 0.
        /// </summary>
        public long Id { get; }
        public System.Net.IPAddress NetworkCardAddressSource { get; set; }
        public byte[] IPArray { get; set; }
        public byte[] GatewayArray { get; set; }
        public byte[] MaskArray { get; set; }
        public byte[] MAC { get; set; }
        public string Model { get; set; }
        public string DeviceName { get; set; }
        public string Firmware { get; set; }
        public string Password { get; set; }
        public int DeviceTypeInt { get; set; }

        /// <summary>
        /// A stored device shows an empty string here until IPArray is assigned, because its
        /// constructor leaves it null.
        /// </summary>
        public string IPAddress => IPArray != null ? StaticTools.ObtainString(IPArray) : string.Empty;
        public string Gateway => GatewayArray != null ? StaticTools.ObtainString(GatewayArray) : string.Empty;
        public string Mask => MaskArray != null ? StaticTools.ObtainString(MaskArray) : string.Empty;
        /// <summary>
        /// Colon-separated uppercase hex, for example 00:1A:2B:3C:4D:5E.
        /// </summary>
        public string DisplayedMAC => StaticTools.GetHexString(MAC, ":");

        public NmsDeviceType NmsDeviceType { get; set; }

        public abstract Task<int> ChangeNetworkConfiguration(AddressChangeArgs addressChangeArgs);
    }
}
