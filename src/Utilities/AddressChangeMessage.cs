/*
 * Pairs a set of devices with one AddressChangeArgs, so a single readdressing request covers
 * several devices; the device sequence is stored as passed, not copied.
 */
using NetworkDeviceLibrary.Interfaces;
using System;
using System.Collections.Generic;

namespace NetworkDeviceLibrary.Utilities
{
    [Serializable]
    public class AddressChangeMessage
    {
        public AddressChangeMessage(IEnumerable<INetworkDevice> networkDevices, AddressChangeArgs addressChangeArgs)
        {
            NetworkDevices = networkDevices;
            AddressChangeArgs = addressChangeArgs;
        }

        public IEnumerable<INetworkDevice> NetworkDevices { get; }
        public AddressChangeArgs AddressChangeArgs { get; }
    }
}
