/*
 * Changes the network settings of a device, or factory-resets it, through an SDK connection. Each
 * operation connects under a per-instance lock, makes one SDK call and then closes the handle. An
 * address change reports 22 on failure and a reset reports false. The settings travel as a JSON
 * document built from the nested request classes, with DHCP off and IPv4 fixed.
 */
using DeviceSDKLibrary.Series8000;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using NetworkDeviceLibrary.Enums;
using NetworkDeviceLibrary.Interfaces;
using NetworkDeviceLibrary.Utilities;

namespace NetworkDeviceLibrary
{
    public class Series8000DeviceV2 : Series8000Device
    {
        /// <summary>
        /// Kept in a field so the same delegate instance stays referenced by this object and is
        /// passed to every SDK connect call.
        /// </summary>
        private Methods.SDK_DISCONN_CB disconnectCallbackFunction;
        /// <summary>
        /// Serialises the connect step across concurrent calls on this instance; the SDK calls that
        /// follow it run outside the lock.
        /// </summary>
        private object Sync;

        public Series8000DeviceV2(IPAddress ip, byte[] mac, string gateway, string mask, string model, string deviceName,
            string firmware, string numberChannels, string deviceId, ushort devicePort, NmsDeviceType nmsDeviceType)
            : base(ip, mac, gateway, mask, model, deviceName, firmware, numberChannels, deviceId, devicePort, nmsDeviceType)
        {
            disconnectCallbackFunction = DisconnectCallback;
            Sync = new object();
        }

        public override async Task<int> ChangeNetworkConfiguration(AddressChangeArgs addressChangeArgs)
        {
            string setNetworkJson;
            uint connectionHandler;
            lock (Sync)
            {
                connectionHandler = Methods.SDK_DeviceConnect(IPAddress, DevicePort, addressChangeArgs.Login, addressChangeArgs.Password, disconnectCallbackFunction, System.IntPtr.Zero);
                if (connectionHandler == 0)
                {
                    // A failed connect and a non-zero SDK result both report 22, so callers cannot
                    // tell the two apart.
                    return 22;
                }

                SetDeviceNetworkRequest request = new SetDeviceNetworkRequest(new SetNetworkParams(
                    addressChangeArgs.AddressIP,
                    addressChangeArgs.SubnetMask,
                    addressChangeArgs.DefaultGateway,
                    addressChangeArgs.PreferredDNS,
                    addressChangeArgs.AlternativeDNS));
                // The request serialises as
                // {"data":[{"ip":...,"dhcp":false,"netmask":...,"gw":...,"dns1":...,"dns2":...,"netid":1,"worktype":0,"ip_proto":"IPv4"}]}.
                setNetworkJson = JsonConvert.SerializeObject(request);
            }
            // The blocking SDK call runs on the thread pool so the caller is not held up; an SDK
            // result of zero maps to 0.
            int result = await Task.Run(() => Methods.SDK_SetDeviceNetworkParameters(connectionHandler, setNetworkJson) == 0 ? 0 : 22);
            // The handle is closed after the await, whether the SDK accepted the settings or
            // rejected them.
            Methods.SDK_DeviceCloseConnection(connectionHandler);
            return result;
        }

        public override Task<bool> ResetToDefault()
        {
            uint connectionHandler;
            lock (Sync)
            {
                connectionHandler = Methods.SDK_DeviceConnect(IPAddress, DevicePort, Login, Password, disconnectCallbackFunction, System.IntPtr.Zero);
                if (connectionHandler == 0)
                {
                    return Task.FromResult(false);
                }
            }
            // The reset runs synchronously on the calling thread; only the mapping of its result
            // to a bool goes through Task.Run. Any non-zero result yields false.
            int factoryResult = Methods.SDK_DeviceFactoryReset(connectionHandler, 1);
            Methods.SDK_DeviceCloseConnection(connectionHandler);
            return Task.Run(() =>
            {
                if (factoryResult != 0)
                {
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Passed to every connect call; it takes no action when the SDK reports a disconnect.
        /// </summary>
        private void DisconnectCallback(uint handle, System.IntPtr p_obj)
        {

        }

        internal class SetDeviceNetworkRequest
        {
            [JsonProperty("data")]
            public List<SetNetworkParams> Data { get; set; }

            public SetDeviceNetworkRequest(SetNetworkParams data)
            {
                // The payload carries a list under "data", so the single parameter set is wrapped
                // in a one-element list.
                Data = new List<SetNetworkParams> { data };
            }
        }

        internal class SetNetworkParams
        {
            [JsonProperty("ip")]
            public string IP { get; set; }

            [JsonProperty("dhcp")]
            public bool DHCP { get; set; }

            [JsonProperty("netmask")]
            public string Netmask { get; set; }

            [JsonProperty("gw")]
            public string Gw { get; set; }

            [JsonProperty("dns1")]
            public string DNS1 { get; set; }

            [JsonProperty("dns2")]
            public string DNS2 { get; set; }

            [JsonProperty("netid")]
            public byte NetId { get; set; }

            [JsonProperty("worktype")]
            public byte WorkType { get; set; }

            [JsonProperty("ip_proto")]
            public string IP_Proto { get; set; }

            /// <summary>
            /// DNS strings are used as given, so nulls from the short AddressChangeArgs constructor
            /// are written to the JSON as null.
            /// </summary>
            public SetNetworkParams(string ip, string netmask, string gw, string dns1, string dns2)
            {
                IP = ip;
                Netmask = netmask;
                Gw = gw;
                DNS1 = dns1;
                DNS2 = dns2;
                DHCP = false;
                NetId = 1;
                WorkType = 0;
                IP_Proto = "IPv4";
            }
        }
    }
}
