/*
 * Holds the target address, mask, gateway, optional DNS servers and credentials for one
 * readdressing request. The short constructor leaves PreferredDNS, AlternativeDNS and Login null.
 * SubnetMask, DefaultGateway and both DNS properties are get-only, so only the constructors can
 * set them.
 */
using System;

namespace NetworkDeviceLibrary.Utilities
{
    [Serializable]
    public class AddressChangeArgs
    {
        public AddressChangeArgs(string addressIP, string subnetMask, string defaultGateway, string password, bool useDefaultAuthorization)
        {
            AddressIP = addressIP;
            SubnetMask = subnetMask;
            DefaultGateway = defaultGateway;
            Password = password;
            UseDefaultAuthorization = useDefaultAuthorization;
        }

        /// <summary>
        /// Chains to the short constructor for the shared fields, then adds the DNS servers and the
        /// login.
        /// </summary>
        public AddressChangeArgs(string addressIP, string subnetMask, string defaultGateway, string preferredDNS, string alternativeDNS, string login, string password, bool useDefaultAuthorization) : this(addressIP, subnetMask, defaultGateway, password, useDefaultAuthorization)
        {
            PreferredDNS = preferredDNS;
            AlternativeDNS = alternativeDNS;
            Login = login;
        }

        public string AddressIP { get; set; }
        public string SubnetMask { get; }
        public string DefaultGateway { get; }
        public string PreferredDNS { get; }
        public string AlternativeDNS { get; }
        public string Login { get; set; }
        public string Password { get; set; }
        public bool UseDefaultAuthorization { get; set; }
    }
}
