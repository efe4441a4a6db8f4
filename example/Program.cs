/*
 * Runs the library's jobs end to end against devices.json: every entry but the last becomes a
 * found device and the last becomes a stored one. Each device is then moved to a new loopback
 * address through one shared change request and reset wherever it ended up. Finally, each
 * command-line address is looked up in the ARP table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NetworkDeviceLibrary.Enums;
using NetworkDeviceLibrary.Interfaces;
using NetworkDeviceLibrary.Utilities;
using Newtonsoft.Json.Linq;

namespace NetworkDeviceLibrary.Example
{
    /// <summary>
    /// Runs every job of the library against the simulated devices of devices.json, then looks up
    /// the MAC of each address given on the command line.
    /// </summary>
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            // 42 names no member, so its description falls back to "42".
            foreach (NmsDeviceType type in new[] { NmsDeviceType.NVIP8000, NmsDeviceType.NHDR_4000_beta, (NmsDeviceType)42 })
            {
                Console.WriteLine($"{type}: {type.GetDescription()}");
            }

            // devices.json needs at least one entry, because the last one becomes the stored
            // device.
            JArray found = JArray.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "devices.json")));
            // Each MAC ends in the entry's index, so entry 0 ends in 00 and entry 1 ends in 01.
            List<INetworkDevice> devices = found.Take(found.Count - 1).Select((d, i) => (INetworkDevice)new Series8000DeviceV2(
                System.Net.IPAddress.Parse((string)d["IP"]), new byte[] { 0x00, 0x1A, 0x2B, 0x3C, 0x4D, (byte)i }, (string)d["Gateway"],
                (string)d["Mask"], "NVIP-2DN2001", "Camera " + i, "1.0", "1", (string)d["DeviceId"], (ushort)d["Port"], NmsDeviceType.NVIP8000)
            { Login = (string)d["Login"], Password = (string)d["Password"] }).ToList();
            JToken last = found.Last;
            var stored = new Series8000Device(1, (string)last["Login"], (string)last["Password"], (string)last["IP"], (string)last["Mask"],
                (string)last["Gateway"], new byte[] { 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0xFF }, (string)last["DeviceId"]);
            devices.Add(stored);
            foreach (INetworkDevice device in devices)
            {
                Console.WriteLine($"{device.DeviceName ?? "stored"}: {device.IPAddress} mask {device.Mask} gateway {device.Gateway} MAC {device.DisplayedMAC}");
            }

            // One request serves every device; its null address is rewritten before each change.
            var message = new AddressChangeMessage(devices, new AddressChangeArgs(null, "255.0.0.0", "127.0.0.1", "127.0.0.53", "127.0.0.54",
                (string)last["Login"], (string)last["Password"], false));
            int host = 100;
            foreach (INetworkDevice device in message.NetworkDevices)
            {
                message.AddressChangeArgs.AddressIP = "127.0.0." + host++;
                int result = await device.ChangeNetworkConfiguration(message.AddressChangeArgs);
                Console.WriteLine($"Change to {message.AddressChangeArgs.AddressIP}: {result}");
                // Only a change that returned 0 is recorded, so the reset below reaches the device
                // at its new address.
                if (result == 0)
                {
                    device.IPArray = System.Net.IPAddress.Parse(message.AddressChangeArgs.AddressIP).GetAddressBytes();
                }
            }

            // The stored constructor takes no port, yet the reset below connects through one.
            stored.DevicePort = (ushort)last["Port"];
            foreach (INetworkDevice device in message.NetworkDevices)
            {
                Console.WriteLine($"Reset at {device.IPAddress}: {await ((IVideoDevice)device).ResetToDefault()}");
            }

            foreach (string ip in args)
            {
                // Null means no entry was found; BitConverter prints the bytes dash-separated, as
                // in 00-1A-2B.
                byte[] mac = StaticTools.FindMAC(ip);
                Console.WriteLine($"MAC of {ip}: {(mac != null ? BitConverter.ToString(mac) : "none found")}");
            }
        }
    }
}
