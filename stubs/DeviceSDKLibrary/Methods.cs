// Stand-in for the Series 8000 device SDK: it plays the devices listed in devices.json, in memory
// and per process, instead of reaching real units on the network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using DeviceSDKLibrary.Series8000.Structures;

namespace DeviceSDKLibrary.Series8000
{
    public static class Methods
    {
        public delegate void SDK_DISCONN_CB(uint handle, IntPtr p_obj);

        private const int Failed = -1;
        private static readonly object Sync = new object();
        private static readonly List<Device> FactorySettings = Load();
        private static readonly List<Device> Devices = Load();
        private static readonly Dictionary<long, Device> Handles = new Dictionary<long, Device>();
        private static uint lastHandle;

        public static int CMS_DeviceModifyer_SetHostNetwork(ref ST_InetAddr addr, ref ST_HostNetworkParam param, string login, string password, string deviceId)
        {
            lock (Sync)
            {
                Device device = Devices.FirstOrDefault(d => d.DeviceId == deviceId && d.Login == login && d.Password == password);
                return Apply(device, param.szLocalIp, param.szLocalSubnetMask, param.szGateway, param.szPrimaryDNSIp, param.szSpareDNSIp);
            }
        }

        public static int SDK_Login(ref uint handle, ref ST_DeviceInfoEx info, int timeout)
        {
            lock (Sync)
            {
                uint loginHandle = Connect(info.stInetAddr.szHostIP, info.stInetAddr.nPORT, info.szUserID, info.szPassword);
                if (loginHandle == 0)
                {
                    return Failed;
                }
                handle = loginHandle;
                return 0;
            }
        }

        public static int SDK_DeviceController_Open(uint loginHandle, ref int controllerHandle)
        {
            lock (Sync)
            {
                if (!Handles.TryGetValue(loginHandle, out Device device))
                {
                    return Failed;
                }
                controllerHandle = (int)NewHandle(device);
                return 0;
            }
        }

        public static int SDK_DeviceController_Reset(int controllerHandle, ref ST_ResetType resetType)
        {
            lock (Sync)
            {
                return Reset(controllerHandle);
            }
        }

        public static uint SDK_DeviceConnect(string ip, int port, string login, string password, SDK_DISCONN_CB callback, IntPtr p_obj)
        {
            lock (Sync)
            {
                return Connect(ip, port, login, password);
            }
        }

        public static int SDK_SetDeviceNetworkParameters(uint handle, string json)
        {
            lock (Sync)
            {
                Handles.TryGetValue(handle, out Device device);
                JsonElement data = JsonDocument.Parse(json).RootElement.GetProperty("data")[0];
                return Apply(device, Text(data, "ip"), Text(data, "netmask"), Text(data, "gw"), Text(data, "dns1"), Text(data, "dns2"));
            }
        }

        public static void SDK_DeviceCloseConnection(uint handle)
        {
            lock (Sync)
            {
                Handles.Remove(handle);
            }
        }

        public static int SDK_DeviceFactoryReset(uint handle, int mode)
        {
            lock (Sync)
            {
                return Reset(handle);
            }
        }

        private static List<Device> Load()
        {
            return JsonSerializer.Deserialize<List<Device>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "devices.json")));
        }

        private static uint Connect(string ip, int port, string login, string password)
        {
            Device device = Devices.FirstOrDefault(d => d.IP == ip && d.Port == port && d.Login == login && d.Password == password);
            return device == null ? 0 : NewHandle(device);
        }

        private static uint NewHandle(Device device)
        {
            Handles[++lastHandle] = device;
            return lastHandle;
        }

        private static int Apply(Device device, string ip, string mask, string gateway, string dns1, string dns2, string action = "changed")
        {
            if (device == null || !IsIPv4(ip) || !IsIPv4(mask) || !IsIPv4(gateway))
            {
                return Failed;
            }
            device.IP = ip;
            device.Mask = mask;
            device.Gateway = gateway;
            device.Dns1 = dns1;
            device.Dns2 = dns2;
            Report(action, device);
            return 0;
        }

        private static int Reset(long handle)
        {
            if (!Handles.TryGetValue(handle, out Device device))
            {
                return Failed;
            }
            Device factory = FactorySettings[Devices.IndexOf(device)];
            return Apply(device, factory.IP, factory.Mask, factory.Gateway, factory.Dns1, factory.Dns2, "reset");
        }

        private static bool IsIPv4(string text)
        {
            return text != null && text.Split('.').Length == 4 && IPAddress.TryParse(text, out IPAddress address)
                && address.AddressFamily == AddressFamily.InterNetwork;
        }

        private static string Text(JsonElement data, string name)
        {
            return data.TryGetProperty(name, out JsonElement value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }

        private static void Report(string action, Device device)
        {
            Console.WriteLine($"Device {device.DeviceId} {action}: {device.IP}:{device.Port} mask {device.Mask} gateway {device.Gateway} DNS {device.Dns1} {device.Dns2}");
        }

        private class Device
        {
            public string DeviceId { get; set; }
            public string IP { get; set; }
            public int Port { get; set; }
            public string Login { get; set; }
            public string Password { get; set; }
            public string Mask { get; set; }
            public string Gateway { get; set; }
            public string Dns1 { get; set; }
            public string Dns2 { get; set; }
        }
    }
}
