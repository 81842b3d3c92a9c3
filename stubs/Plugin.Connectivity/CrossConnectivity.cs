// Stand-in for the Xam.Plugin.Connectivity package, which no registry here serves. It keeps only
// the member the app calls, CrossConnectivity.Current.IsConnected, and asks the machine's real
// network interfaces: a run in a network namespace without a network (`unshare -n`) is offline.
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
    /// <summary>
    /// Gives the device's connectivity.
    /// </summary>
    public static class CrossConnectivity
    {
        /// <summary>
        /// The connectivity of this device.
        /// </summary>
        public static Connectivity Current { get; } = new Connectivity();
    }

    /// <summary>
    /// The connectivity of this device.
    /// </summary>
    public class Connectivity
    {
        /// <summary>
        /// True while a network interface other than loopback is up.
        /// </summary>
        public bool IsConnected => NetworkInterface.GetIsNetworkAvailable();
    }
}
