/*
 * Runs PrintersSettings and Machine against the local Windows system. The tests add and remove a
 * local port, and install, rename, set as default and delete printers. Results are cross-checked
 * with a direct WMI query of Win32_Printer. When the port and printer tests run to the end, they
 * remove everything they created. The MAC test compares Machine.GetMACAddress with the first
 * non-empty adapter address reported by NetworkInterface.
 */
using System;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using Braranex.SDK.SystemInformations;
using Xunit;

namespace Braranex.SDK.Tests
{
    public class SystemInformationsTests
    {
        /// <summary>
        /// Reads a printer's WMI properties the way PrintersSettings reads them.
        /// </summary>
        static ManagementObject[] Query(string printerName)
        {
            // Backslashes are doubled before quotes are escaped, so a\b'c becomes a\\b\'c in the
            // WQL literal. Escaping the quote first would double the backslash that escaping adds.
            var query = new SelectQuery
            {
                QueryString = string.Format("SELECT * FROM Win32_Printer WHERE Name = '{0}'", printerName.Replace(@"\", @"\\").Replace("'", @"\'"))
            };
            // The default ManagementPath with default connection options queries the local
            // machine's default WMI namespace.
            return new ManagementObjectSearcher(new ManagementScope(ManagementPath.DefaultPath, new ConnectionOptions()), query)
                .Get().Cast<ManagementObject>().ToArray();
        }

        [Fact]
        public void LocalPortsAreAddedOnceAndDeletedOnce()
        {
            // Adding succeeds only for a new port and deleting only for an existing one, so each
            // second call returns false. A null name throws ArgumentException.
            Assert.True(PrintersSettings.AddLocalPort("TESTPORT1:"));
            Assert.False(PrintersSettings.AddLocalPort("TESTPORT1:"));
            Assert.True(PrintersSettings.DeleteLocalPort("TESTPORT1:"));
            Assert.False(PrintersSettings.DeleteLocalPort("TESTPORT1:"));
            Assert.Throws<ArgumentException>(() => PrintersSettings.AddLocalPort(null));
            Assert.Throws<ArgumentException>(() => PrintersSettings.DeleteLocalPort(null));
        }

        [Theory]
        [InlineData("Office Laser", "Office Laser 2")]
        [InlineData(@"O'Brien\Desk", @"O'Brien\Desk 2")]
        public void PrinterLifeCycle(string name, string newName)
        {
            PrintersSettings.AddPrinter(name, "Generic / Text Only", "LPT1:");
            Assert.True(PrintersSettings.IsPrinterInstalled(name));
            var info = PrintersSettings.GetPrinterInfo(name);
            Assert.Equal(name, info.Name);
            Assert.Equal(name, info.DeviceID);
            Assert.Equal("Generic / Text Only", info.DriverName);
            Assert.Equal("LPT1:", info.PortName);
            Assert.False(info.Shared);

            // After the rename, the old name is no longer installed and the new one is found. A
            // null new name throws ArgumentException.
            PrintersSettings.RenamePrinter(name, newName);
            Assert.False(PrintersSettings.IsPrinterInstalled(name));
            Assert.Equal(newName, PrintersSettings.GetPrinterInfo(newName).DeviceID);
            Assert.Throws<ArgumentException>(() => PrintersSettings.RenamePrinter(newName, null));

            // Reinstalling under the old name gives two printers, so SetDefaultPrinter can be
            // checked against both: only the chosen one reports Default true.
            PrintersSettings.AddPrinter(name, "Generic / Text Only", "LPT2:");
            PrintersSettings.SetDefaultPrinter(newName);
            Assert.Equal(true, Query(newName).Single()["Default"]);
            Assert.Equal(false, Query(name).Single()["Default"]);

            // DeletePrinter returns false once the printer is gone. The final Query confirms that
            // WMI no longer lists the old name.
            Assert.True(PrintersSettings.DeletePrinter(newName));
            Assert.False(PrintersSettings.DeletePrinter(newName));
            Assert.True(PrintersSettings.DeletePrinter(name));
            Assert.Empty(Query(name));
        }

        [Fact]
        public void UnknownPrinterGivesAnEmptyInfo()
        {
            // An unknown name yields an info object with null fields, not null or an exception.
            var info = PrintersSettings.GetPrinterInfo("No Such Printer");
            Assert.Null(info.Name);
            Assert.Null(info.PortName);
            Assert.False(PrintersSettings.IsPrinterInstalled("No Such Printer"));
        }

        [Fact]
        public void MacAddressIsTheFirstNonEmptyAdapterAddress()
        {
            // Expected value: the first adapter with a non-empty physical address, or empty if
            // none has one. PhysicalAddress.ToString gives uppercase hex with no separators, which
            // the regex checks.
            string expected = NetworkInterface.GetAllNetworkInterfaces()
                .Select(a => a.GetPhysicalAddress().ToString()).FirstOrDefault(a => a.Length > 0) ?? string.Empty;
            string address = Machine.GetMACAddress();
            Assert.Equal(expected, address);
            Assert.Matches("^[0-9A-F]*$", address);
        }
    }
}
