/*
 * Checks the text a device shows for its type and network identity, and the MAC lookup against an
 * ARP table kept in a file.
 */
using System;
using System.IO;
using System.Net;
using NetworkDeviceLibrary.Enums;
using Xunit;

namespace NetworkDeviceLibrary.Tests
{
    public class IdentityTests
    {
        private static readonly byte[] Mac = { 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E };

        [Fact]
        public void DeviceTypeDescriptions()
        {
            Assert.Equal("NHDR-4000 (beta)", NmsDeviceType.NHDR_4000_beta.GetDescription());
            Assert.Equal("42", ((NmsDeviceType)42).GetDescription());
            // A plain int is not an enum value, so GetDescription throws.
            Assert.Throws<ArgumentException>(() => 5.GetDescription());
        }

        [Fact]
        public void DevicesShowTheirNetworkIdentityAsText()
        {
            var found = new Series8000DeviceV2(IPAddress.Parse("127.0.0.11"), Mac, "127.0.0.1", "255.0.0.0",
                "NVIP-2DN2001", "Camera", "1.0", "1", "8000-0001", 8000, NmsDeviceType.NVIP8000);
            Assert.Equal(new[] { "127.0.0.11", "255.0.0.0", "127.0.0.1", "00:1A:2B:3C:4D:5E" },
                new[] { found.IPAddress, found.Mask, found.Gateway, found.DisplayedMAC });

            var stored = new Series8000Device(7, "admin", "1234", "127.0.0.13", "255.255.0.0", "127.0.0.2", Mac, "8000-0003");
            // The address argument sets no IPArray, so the stored device shows an empty address
            // until IPArray is assigned below.
            Assert.Equal(new[] { "", "255.255.0.0", "127.0.0.2", "00:1A:2B:3C:4D:5E" },
                new[] { stored.IPAddress, stored.Mask, stored.Gateway, stored.DisplayedMAC });
            stored.IPArray = new byte[] { 127, 0, 0, 13 };
            Assert.Equal("127.0.0.13", stored.IPAddress);
        }

        [Fact]
        public void FindMACReadsTheArpTable()
        {
            string table = Path.GetTempFileName();
            // A header plus rows in the column layout of the Linux ARP table, with MACs written in
            // lowercase.
            File.WriteAllLines(table, new[]
            {
                "IP address       HW type     Flags       HW address            Mask     Device",
                "127.0.0.21       0x1         0x2         00:1a:2b:3c:4d:5e     *        lo",
                "127.0.0.22       0x1         0x6         02:00:00:00:00:22     *        lo"
            });
            // FindMAC is pointed at the temporary table through this variable.
            Environment.SetEnvironmentVariable("ARP_TABLE", table);

            // The matching row's MAC text comes back as its six bytes; an address with no row
            // gives null.
            Assert.Equal(new byte[] { 0x02, 0, 0, 0, 0, 0x22 }, StaticTools.FindMAC("127.0.0.22"));
            Assert.Null(StaticTools.FindMAC("127.0.0.23"));
        }
    }
}
