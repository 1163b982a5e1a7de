using System;
using System.Linq;
using System.Net.Sockets;
using System.Management;
using System.Net.NetworkInformation;


namespace Braranex.SDK.SystemInformations
{
    /// <summary>
    /// Questa classe consente di ottenere una serie di informazioni relativa alla macchina sulla quale gira il processo
    /// </summary>
    public static class Machine
    {
        /// <summary>
        /// Restitutice l'indirizzo mac della macchina
        /// </summary>
        /// <returns></returns>
        public static string GetMACAddress()
        {
            // Returns the address of the first adapter, in enumeration order, whose address text
            // is non-empty; an empty string when none has one.
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            String sMacAddress = string.Empty;
            foreach (NetworkInterface adapter in nics)
            {
                if (sMacAddress == String.Empty)// only return MAC Address from first card
                {
                    // PhysicalAddress.ToString gives bare hex digits with no separators, for
                    // example 001122AABBCC.
                    sMacAddress = adapter.GetPhysicalAddress().ToString();

                }


            }
            return sMacAddress;

        }
    }
}
