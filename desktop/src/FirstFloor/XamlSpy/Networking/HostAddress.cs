/*
 * The addresses that the desktop service may listen on, as the options page offers them: every
 * local address (Address empty), the loopback address and each address of this machine's network
 * interfaces; the public ones are those that other machines can reach.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace FirstFloor.XamlSpy.Networking
{
    public sealed class HostAddress
    {
        private const string AllAddressesDisplayName = "All addresses";

        private HostAddress(string address, string displayName)
        {
            Address = address;
            DisplayName = displayName;
        }

        /// <summary>The address as Config.Service stores it; empty for every local address.</summary>
        public string Address { get; private set; }

        public string DisplayName { get; private set; }

        public static HostAddress[] GetAllAddresses()
        {
            return new[] { new HostAddress(string.Empty, AllAddressesDisplayName), new HostAddress(IPAddress.Loopback.ToString(), IPAddress.Loopback.ToString()) }
                .Concat(GetPublicAddresses()).ToArray();
        }

        public static HostAddress[] GetPublicAddresses()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .Where(a => !IPAddress.IsLoopback(a))
                .Select(a => new HostAddress(a.ToString(), a.ToString()))
                .ToArray();
        }

        /// <summary>The entry for a stored address; null for none.</summary>
        public static HostAddress FromAddress(string address)
        {
            if (address == null) {
                return null;
            }
            return GetAllAddresses().FirstOrDefault(a => a.Address == address) ?? new HostAddress(address, address);
        }

        public static HostAddress FromDisplayName(string displayName)
        {
            return GetAllAddresses().FirstOrDefault(a => a.DisplayName == displayName) ?? FromAddress(displayName);
        }

        public override bool Equals(object obj)
        {
            var other = obj as HostAddress;
            return other != null && other.Address == Address;
        }

        public override int GetHashCode()
        {
            return Address.GetHashCode();
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    public static class NetworkingUtility
    {
        public static bool IsValidPort(int port)
        {
            return port >= IPEndPoint.MinPort + 1 && port <= IPEndPoint.MaxPort;
        }
    }
}
