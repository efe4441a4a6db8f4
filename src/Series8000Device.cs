/*
 * Models a Series 8000 video device and drives two calls into its vendor SDK.
 * ChangeNetworkConfiguration packs a requested static address into SDK structures and sends it on
 * a background task, keyed by DeviceId. ResetToDefault logs in with the stored IPAddress,
 * DevicePort, Login, Password and DeviceType, opens a controller handle from that login and asks
 * for one reset type. The login must succeed before the controller is opened, since the controller
 * is opened from the login handle.
 */
using DeviceSDKLibrary.Series8000;
using DeviceSDKLibrary.Series8000.Structures;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using NetworkDeviceLibrary.Enums;
using NetworkDeviceLibrary.Interfaces;
using NetworkDeviceLibrary.Utilities;

namespace NetworkDeviceLibrary
{
    [Serializable]
    public class Series8000Device : NetworkDevice, IVideoDevice
    {
        /// <summary>
        /// Initializes a device for search network device function
        /// </summary>
        public Series8000Device(System.Net.IPAddress ip, byte[] mac, string gateway, string mask, string model, string deviceName, string firmware,
            string numberChannels, string deviceId, ushort devicePort, NmsDeviceType nmsDeviceType) : base(ip, mac, gateway, mask, model, firmware)
        {
            DeviceName = deviceName;
            NumberChannels = numberChannels;
            DeviceId = deviceId;
            // The one search port feeds both MediaPort and DevicePort.
            MediaPort = devicePort;
            DevicePort = devicePort;
            NmsDeviceType = nmsDeviceType;
            // The enum is stored as its int value.
            SeriesType = (int)Enums.SeriesType.Series8000;
        }

        /// <summary>
        /// This constructor leaves DevicePort, DeviceType and SeriesType at their defaults, which
        /// ResetToDefault reads, so they must be set before a reset.
        /// </summary>
        public Series8000Device(long id, string login, string pass, string oldIPAddress,
            string mask, string gateway, byte[] mac, string deviceId) : base(id, mac, pass, mask, gateway)
        {
            Login = login;
            OldIPAddress = oldIPAddress;
            DeviceId = deviceId;
        }

        public string Login { get; set; }
        public string OldIPAddress { get; set; }
        public byte[] SearchPacket { get; set; }
        public UInt64 GleamId { get; set; }
        public string DeviceId { get; set; }
        public string NumberChannels { get; set; }
        public uint MediaPort { get; set; }
        public ushort DevicePort { get; set; }
        public int DeviceType { get; set; }
        public int SeriesType { get; set; }

        public override async Task<int> ChangeNetworkConfiguration(AddressChangeArgs addressChangeArgs)
        {
            ST_HostNetworkParam objST_HostNetworkParam = new ST_HostNetworkParam
            {
                bDHCP = false,
                nNetId = 1,
                nWorkingType = 1,
                nIPProtoVer = 1,
                szLocalIp = addressChangeArgs.AddressIP,
                szGateway = addressChangeArgs.DefaultGateway,
                szLocalSubnetMask = addressChangeArgs.SubnetMask,
                szPrimaryDNSIp = addressChangeArgs.PreferredDNS,
                szSpareDNSIp = addressChangeArgs.AlternativeDNS
            };

            // The address structure names no device: a zero host and a fixed port, with the device
            // itself picked by DeviceId.
            var stInetAddr = new ST_InetAddr
            {
                szHostIP = "0.0.0.0",
                nPORT = 31001,
                nIPProtoVer = 1
            };

            return await Task.Run(() =>
            {
                // The SDK status is folded into two codes: 0 stays 0, and any other value, for
                // example -1, becomes 22.
                return Methods.CMS_DeviceModifyer_SetHostNetwork(ref stInetAddr, ref objST_HostNetworkParam,
                    addressChangeArgs.Login, addressChangeArgs.Password, DeviceId) == 0 ? 0 : 22;
            });
        }

        public virtual async Task<Boolean> ResetToDefault()
        {
            ST_DeviceInfoEx stDeviceInfoEx = new ST_DeviceInfoEx();

            stDeviceInfoEx.stInetAddr.szHostIP = IPAddress;
            stDeviceInfoEx.stInetAddr.nPORT = DevicePort;
            stDeviceInfoEx.stInetAddr.nIPProtoVer = 1;

            stDeviceInfoEx.szUserID = Login;
            stDeviceInfoEx.szPassword = Password;

            uint hLoginHandle = 0;
            stDeviceInfoEx.nDeviceType = DeviceType;
            // A failed login leaves no handle to open and reset with.
            if (Methods.SDK_Login(ref hLoginHandle, ref stDeviceInfoEx, 5000) != 0)
            {
                return false;
            }


            int hDeviceControllerHandle = 0;
            Methods.SDK_DeviceController_Open(hLoginHandle, ref hDeviceControllerHandle);

            // A count of 1 marks only the first of the 100 slots as used.
            ST_ResetType resetType = new ST_ResetType()
            {
                nTypeListCount = 1,
                nTypeList = new int[100]
            };
            resetType.nTypeList[0] = 0;

            // The blocking SDK reset runs on the thread pool so the caller can await it.
            var result = await Task.Run(() =>
            {
                return Methods.SDK_DeviceController_Reset(hDeviceControllerHandle, ref resetType);
            });

            Console.WriteLine(result);
            // True only when the SDK reports 0.
            return result == 0;
        }
    }
}
