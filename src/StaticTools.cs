/*
 * Helpers for device discovery and readdressing. They convert between dotted addresses, hex
 * strings, BCD and byte arrays, sort model names into series, and send UDP datagrams from every
 * local IPv4 address. Other routines run the system arp tool, either for one address or for the
 * whole table, and parse its text for MAC addresses. ResultChangingIP combines that lookup with a
 * ping to check that a device answers at its new address. Network and process failures are mostly
 * logged or swallowed, and they surface as false, empty, null or "not found" results.
 */
using NetworkDeviceLibrary.Enums;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace NetworkDeviceLibrary
{
    public class StaticTools
    {
        internal static string ObtainString(byte[] ip)
        {
            return string.Join(".", ip);
        }

        internal static string GetHexString(byte[] byteArray, string seperator = "-")
        {
            // BitConverter yields "0A-1B-2C"; with seperator ":" that becomes "0A:1B:2C", and null
            // gives an empty string.
            return byteArray != null ? BitConverter.ToString(byteArray).Replace("-", seperator) : string.Empty;
        }

        internal static byte[] GetPart(byte[] bytes, int index, int length)
        {
            byte[] dest = new byte[length];
            // Array.Copy throws if index plus length runs past the end of the source.
            Array.Copy(bytes, index, dest, 0, length);
            return dest;
        }

        internal static byte[] ObtainArray(string ip)
        {
            return ip.Split('.').Select(x => byte.Parse(x)).ToArray();
        }

        internal static int GetDeviceSeriesByName(string modelName)
        {
            const string NVIP8000Pattern = @"^NVIP-([1]?)([0-9]{1})([A-Z]{1,3})([2]{1})([0-9]{3})";
            const string NVIP12000Pattern = @"^NVIP-([1]?)([0-9]{1})([A-Z]{1,3})([3]{1})([0-9]{3})";
            const string NVIP20000Pattern = @"^NVIP-([1]?)([0-9]{1})([A-Z]{1,3})([5]{1})([0-9]{3})";
            const string NVIP16000Pattern = @"^NVIP-([1]?)([0-9]{1})([A-Z]{1,3})-([4]{1})([0-9]{3})";
            const string NVIP24000Pattern = @"^NVIP-([1]?)([0-9]{1})([A-Z]{1,3})-([6]{1})([0-9]{3})";
            const string NVIP32000Pattern = @"^NVIP-([1]?)([0-9]{1})?([A-Z]{1,3})-([8]{1})([0-9]{3})";
            const string NetRiverPattern = @"^NVR-([6]{1})([0-9]{3})";

            // The digit after the letter block picks the series, and the 16000, 24000 and 32000
            // patterns need a hyphen before it. For example, "NVIP-2DN2001" gives Series8000 while
            // "NVIP-2DN-4001" matches only the 16000 pattern. Patterns are anchored at the start
            // only, so trailing text is allowed.
            if (Regex.IsMatch(modelName, NVIP8000Pattern, RegexOptions.IgnoreCase))
                return (int)SeriesType.Series8000;
            if (Regex.IsMatch(modelName, NVIP12000Pattern, RegexOptions.IgnoreCase))
                return (int)SeriesType.Series12000;
            if (Regex.IsMatch(modelName, NVIP16000Pattern, RegexOptions.IgnoreCase))
                return (int)SeriesType.Series16000;
            if (Regex.IsMatch(modelName, NVIP20000Pattern, RegexOptions.IgnoreCase))
                return (int)SeriesType.Series20000;
            if (Regex.IsMatch(modelName, NVIP24000Pattern, RegexOptions.IgnoreCase))
                return (int)SeriesType.Series24000;
            if (Regex.IsMatch(modelName, NVIP32000Pattern, RegexOptions.IgnoreCase))
                return (int)SeriesType.Series32000;
            if (Regex.IsMatch(modelName, NetRiverPattern, RegexOptions.IgnoreCase))
                return (int)SeriesType.NetRiver4000;
            return (int)SeriesType.SeriesUnknown;
        }

        internal static bool ResultChangingIP(string newIpAdress, string macAddress)
        {
            bool ipIsChanged = false;
            try
            {
                using Ping pingSender = new Ping();
                // A PingException is logged and leaves the result false.
                ipIsChanged = (pingSender.Send(newIpAdress).Status == IPStatus.Success);
            }
            catch (PingException pe)
            {
                Trace.WriteLine(pe.Message);
            }

            // The ARP lookup runs only after a successful ping. The comparison is exact against
            // the upper-cased lookup, so macAddress must be upper-case and dash-separated, e.g.
            // "00-1A-2B-3C-4D-5E".
            return ipIsChanged && GetMacAddress(newIpAdress).ToUpper() == macAddress;
        }

        internal static void FillByteArray(byte[] array, string param)
        {
            for (int i = 0; i < param.Length; i++)
            {
                // Each character code becomes one byte. The array must hold at least param.Length
                // bytes, and bytes past that stay unchanged. A character above 255 makes
                // Convert.ToByte throw.
                array[i] = Convert.ToByte(param[i]);
            }
        }

        internal static byte StringToByte(string s)
        {
            // Parsed as a 16-bit value and then truncated, so "300" gives 44 (300 minus 256).
            return (Byte)Convert.ToInt16(s);
        }

        internal static void SendToNetwork(string Address, int udpPort, byte[] msg)
        {
            // An unparsable address throws here, before anything is sent.
            IPEndPoint ep = new IPEndPoint(IPAddress.Parse(Address), udpPort);

            IPAddress[] allMyIps = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
            for (int ii = 0; ii < allMyIps.Length; ii++)
            {
                if (allMyIps[ii].AddressFamily == AddressFamily.InterNetwork)
                {
                    // Binding to each local IPv4 address with port 0 sends one copy of the
                    // datagram from an ephemeral port on every such address. A failure on one
                    // address is logged and the loop moves on.
                    IPEndPoint myep = new IPEndPoint(new IPAddress(allMyIps[ii].GetAddressBytes()), 0);

                    UdpClient u = null;
                    try
                    {
                        u = new UdpClient(myep);
                        u.Send(msg, msg.Length, ep);
                    }
                    catch (Exception ee)
                    {
                        Trace.WriteLine(ee.Message);
                    }
                    if (u != null)
                        u.Close();
                }
            }
        }

        internal static string GetMacAddress(string ipAddress)
        {
            string macAddress = string.Empty;
            if (!IPAddress.TryParse(ipAddress, out IPAddress parsedAddress))
            {
                return "not found";
            }
            ProcessStartInfo pStartInfo = new ProcessStartInfo
            {
                FileName = "arp",
                Arguments = $"-a {parsedAddress}",
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            using Process process = new Process { StartInfo = pStartInfo };
            // A failure to start arp is not caught and reaches the caller.
            process.Start();
            string resultOfProcess = process.StandardOutput.ReadToEnd();
            // The whole output is split on '-'. The MAC's first octet is the last two characters
            // of part 3 and its last octet is the first two of part 8, so this relies on exactly
            // three '-' appearing before the MAC in the arp text.
            string[] resultParts = resultOfProcess.Split('-');
            // Fewer than nine parts yields "not found", the same result as an unparsable address.
            if (resultParts.Length >= 9)
            {
                macAddress = $"{resultParts[3].Substring(Math.Max(0, resultParts[3].Length - 2))}-{resultParts[4]}-{resultParts[5]}-{resultParts[6]}-{resultParts[7]}-{resultParts[8].Substring(0, 2)}";
            }
            else
            {
                macAddress = "not found";
            }

            return macAddress;
        }

        public static byte[] FindMAC(string ip)
        {
            // Entries come from the full ARP table and are matched on the exact address string; no
            // entry gives null.
            var item = ObtainIPMACs().FirstOrDefault(x => x.IP == ip);
            if (item == null)
                return null;

            return Parse(item.MAC);
        }

        private static byte[] Parse(string mac)
        {
            // "AA-BB-CC-DD-EE-FF" becomes the six bytes 0xAA through 0xFF.
            return mac.Split('-').Select(x => Convert.ToByte(x, 16)).ToArray();
        }

        internal static int StringPassToInt(string value)
        {
            byte[] bytesPassw = StringToBCD(2, value);
            // Packs the two BCD bytes big-endian: "1234" gives {0x12,0x34} and then 0x1234, which
            // is 4660.
            return bytesPassw[0] << 8 & 0xff00 | bytesPassw[1] & 0xff;
        }

        internal static byte[] StringToBCD(int len, string text)
        {

            byte[] buf = new byte[len];
            // Characters are read in pairs into buf[i/2], so text needs an even length of at most
            // 2*len characters; shorter text leaves the trailing bytes zero.
            for (int i = 0; i < text.Length; i += 2)
            {
                buf[i / 2] = (byte)(HexToInt(text[i]) << 4 | HexToInt(text[i + 1]) & 0xF);
            }
            return buf;
        }

        private static int HexToInt(char hexChar)
        {
            hexChar = char.ToUpper(hexChar);
            // Any character at or above 'A' after upper-casing is treated as a hex letter and
            // anything below it as a digit; nothing else is validated.
            if (hexChar >= 'A')
            {
                return (hexChar - 'A') + 0xA;
            }
            else
            {
                return (hexChar - '0');
            }
        }

        internal static int CheckResultChangeIP(byte[] recivedBytes)
        {
            // A valid reply is exactly seven bytes with 0x45 and 0x0D in the last two positions.
            // Anything else yields -4; otherwise the status is byte 4.
            if (recivedBytes.Length != 7 || recivedBytes[5] != 0x45 || recivedBytes[6] != 0x0D)
            {
                return -4;
            }

            return recivedBytes[4];
        }

        private static List<IPMAC> ObtainIPMACs()
        {
            List<IPMAC> IPMACs = new List<IPMAC>();

            try
            {
                foreach (string curLine in GetARPResult().Split('\n', '\r'))
                {
                    if (!string.IsNullOrEmpty(curLine))
                    {
                        // Tokens are split on spaces and tabs, and only lines with exactly three
                        // tokens are kept. The first token is taken as the address and the second
                        // as the MAC.
                        string[] tmp = curLine.Split(new char[] { ' ', '\t' }).Where(piece => !string.IsNullOrEmpty(piece)).ToArray();
                        if (tmp.Length == 3)
                        {
                            IPMACs.Add(new IPMAC(tmp[0], tmp[1]));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // An exception ends parsing and returns the entries collected so far. An arp failure
            // yields an empty list, because GetARPResult then returns an empty string.
            return IPMACs;
        }

        private static string GetARPResult()
        {
            Process p = null;
            string output = string.Empty;
            try
            {
                p = Process.Start(new ProcessStartInfo("arp", "-a")
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                });
                output = p.StandardOutput.ReadToEnd();
                p.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (p != null)
                {
                    p.Close();
                }
            }

            // Any failure to start or read arp returns an empty string.
            return output;
        }

    }

    internal class IPMAC
    {
        internal string IP { get; }
        internal string MAC { get; }

        internal IPMAC(string ip, string mac)
        {
            IP = ip;
            // Stored upper-case so every table entry holds its MAC in one case.
            MAC = mac.ToUpperInvariant();
        }

        public override string ToString()
        {
            return this.IP + " " + this.MAC;
        }
    }
}
