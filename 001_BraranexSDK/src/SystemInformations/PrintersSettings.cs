/*
 * Adds and removes local printer ports and manages printers on Windows. Port changes go to the
 * spooler's Local Port monitor. OpenPrinter gets a handle with server-admin access, and XcvData
 * then receives a command name plus the port name, written as a null-terminated UTF-16 buffer in
 * unmanaged memory. Printer operations go through WMI Win32_Printer with privileges enabled:
 * AddPrinter creates and stores a new instance, while the other methods select printers by escaped
 * name and act on the first match. No state is shared between calls, since each method opens its
 * own handle or WMI scope and releases nothing to the caller.
 */
namespace Braranex.SDK.SystemInformations
{
    using System;
    using System.Management;
    using System.Runtime.InteropServices;

    [System.Security.SecuritySafeCritical()] 
    public static class PrintersSettings
    {
        // Needed code for support the called Win32 stuffs
        private enum PrinterAccess
        {
            /// <summary>
            /// Access flags are combined bitwise; PrinterAllAccess is 0x000F0000 | 0x4 | 0x8 =
            /// 0x000F000C.
            /// </summary>
            ServerAdmin = 0x00000001,
            ServerEnum = 0x00000002,
            PrinterAdmin = 0x00000004,
            PrinterUse = 0x00000008,
            JobAdmin = 0x00000010,
            JobRead = 0x00000020,
            StandardRightsRequired = 0x000F0000,
            PrinterAllAccess = (StandardRightsRequired | PrinterAdmin | PrinterUse)
        }

        /// <summary>
        /// Passed by reference to OpenPrinter, so the field order has to match the native defaults
        /// structure the spooler reads.
        /// </summary>
        private struct PrinterDefaults
        {
            public string pDataType;
            public IntPtr pDevMode;
            public PrinterAccess DesiredAccess;
        }

        const int MAX_PORTNAME_LEN = 64;
        const int MAX_NETWORKNAME_LEN = 49;
        const int MAX_SNMP_COMMUNITY_STR_LEN = 33;
        const int MAX_QUEUENAME_LEN = 33;
        const int MAX_IPADDR_STR_LEN = 16;
        const int RESERVED_BYTE_ARRAY_SIZE = 540;

        /// <summary>
        /// On success the printer or monitor handle is written to phPrinter, and the call returns
        /// true.
        /// </summary>
        [DllImport("winspool.drv")]
        private static extern bool OpenPrinter(
            string printerName,
            out IntPtr phPrinter,
            ref PrinterDefaults printerDefaults);

        [DllImport("winspool.drv")]
        private static extern bool ClosePrinter(IntPtr phPrinter);

        /// <summary>
        /// CharSet.Unicode marshals the command name as UTF-16. The output buffer arguments let a
        /// command return data, which these callers do not request.
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Unicode)]
        private static extern bool XcvData(
            IntPtr hXcv,
            String pszDataName,
            IntPtr pInputData,
            UInt32 cbInputData,
            out IntPtr pOutputData,
            UInt32 cbOutputData,
            out UInt32 pcbOutputNeeded,
            out UInt32 pdwStatus);

        #region Local Port management

        /// <summary>
        /// Add a local port manageable from Win Xp home edition varius version 
        /// </summary>
        /// <param name="portName">The name of the port to create</param>
        /// <returns>True if the operation success</returns>.
        public static bool AddLocalPort(string portName)
        {
            // Only null is rejected; an empty name still goes ahead and is sent as a lone
            // terminator.
            if (portName == null)
                throw new ArgumentException("Parameter cannot be empty", "portName");

            PrinterDefaults defaults = new PrinterDefaults { DesiredAccess = PrinterAccess.ServerAdmin };
            IntPtr hMonitor = IntPtr.Zero;

            // The comma-prefixed name opens the Local Port monitor on the local machine rather
            // than a printer. If this fails, false is returned before any memory is allocated.
            if (!OpenPrinter(",XcvMonitor Local Port", out  hMonitor, ref defaults))
                return false;

            // XcvData reads the name as a null-terminated string. A name that already ends in a
            // terminator is not given a second one.
            if (!portName.EndsWith("\0"))
                portName += "\0";
            // The size counts two bytes per UTF-16 char, so "COM5" becomes "COM5\0", 5 chars, 10
            // bytes; Marshal.Copy takes a char count, so it copies the same 10 bytes.
            uint bufferSize = (uint)(portName.Length * 2);
            IntPtr mem = Marshal.AllocHGlobal((int)bufferSize);
            Marshal.Copy(portName.ToCharArray(), 0, mem, portName.Length);

            IntPtr outData;
            uint cbOut, dwStatus;

            // An output size of 0 is passed because AddPort returns no data to read here.
            bool called = XcvData(hMonitor, "AddPort", mem, bufferSize, out outData, 0, out cbOut, out dwStatus);

            // The handle and the buffer are released whatever XcvData returned.
            ClosePrinter(hMonitor);
            Marshal.FreeHGlobal(mem);

            // dwStatus carries the monitor's Win32 error code; only a call that succeeds with zero
            // counts as success.
            return called && (dwStatus == 0x00);

        }

        /// <summary>
        /// Delete a local printer port manageable from Win Xp home edition varius version 
        /// </summary>
        /// <param name="portName">The name of the port to delete</param>
        /// <returns>True if the operation success</returns>
        public static bool DeleteLocalPort(string portName)
        {
            // Same checks and buffer layout as AddLocalPort; only the command sent to the monitor
            // differs.
            if (portName == null)
                throw new ArgumentException("Parameter cannot be empty", "portName");

            PrinterDefaults defaults = new PrinterDefaults { DesiredAccess = PrinterAccess.ServerAdmin };
            IntPtr hMonitor = IntPtr.Zero;

            if (!OpenPrinter(",XcvMonitor Local Port", out  hMonitor, ref defaults))
                return false;

            if (!portName.EndsWith("\0"))
                portName += "\0";
            uint bufferSize = (uint)(portName.Length * 2);
            IntPtr mem = Marshal.AllocHGlobal((int)bufferSize);
            Marshal.Copy(portName.ToCharArray(), 0, mem, portName.Length);

            IntPtr outData;
            uint cbOut, dwStatus;

            // DeletePort asks the monitor to remove the named port, and dwStatus is checked the
            // same way as in AddLocalPort.
            bool called = XcvData(hMonitor, "DeletePort", mem, bufferSize, out outData, 0, out cbOut, out dwStatus);

            ClosePrinter(hMonitor);
            Marshal.FreeHGlobal(mem);

            return called && (dwStatus == 0x00);


        }
        #endregion

        #region Printer Management

        /// <summary>
        /// The printer name is used for both Name and DeviceID; Network and Shared are not set by
        /// this overload.
        /// </summary>
        public static void AddPrinter(string printerName, string driverName, string portName)
        {
            if (printerName == null)
                throw new ArgumentException("Parameter cannot be empty", "printerName");
            if (driverName == null)
                throw new ArgumentException("Parameter cannot be empty", "driverName");
            if (portName == null)
                throw new ArgumentException("Parameter cannot be empty", "portName");
 
            AddPrinter(new PrinterInfo() { Name = printerName, DeviceID = printerName, DriverName = driverName, PortName = portName });
        }

        public static void AddPrinter(PrinterInfo printer)
        {
            if (printer == null)
                throw new ArgumentNullException("printer", "Parameter cannot be null");
 
            // EnablePrivileges lets the WMI calls use the caller's privileges, which changing
            // printers can require.
            ConnectionOptions connOption = new ConnectionOptions();
            connOption.EnablePrivileges = true;
            ManagementScope scope = new ManagementScope(ManagementPath.DefaultPath, connOption);
            scope.Connect();
            ManagementPath path = new ManagementPath("Win32_Printer");
            ManagementClass printerClass = new ManagementClass(scope, path, new ObjectGetOptions());
            // CreateInstance only builds the object in memory; nothing is stored until Put, and a
            // failure there surfaces as a thrown exception.
            ManagementObject newPrinter = printerClass.CreateInstance();
            newPrinter.Properties["Name"].Value = printer.Name;
            newPrinter.Properties["DeviceID"].Value = printer.DeviceID;
            newPrinter.Properties["DriverName"].Value = printer.DriverName;
            newPrinter.Properties["PortName"].Value = printer.PortName;
            newPrinter.Properties["Network"].Value = printer.Network;
            newPrinter.Properties["Shared"].Value = printer.Shared;
            newPrinter.Put();
        }

        public static bool DeletePrinter(string printerName)
        {
            if (printerName == null)
                throw new ArgumentException("Parameter cannot be empty", "printerName");

            ConnectionOptions connOption = new ConnectionOptions();
            connOption.EnablePrivileges = true;
            ManagementScope scope = new ManagementScope(ManagementPath.DefaultPath, connOption);
            scope.Connect();
            SelectQuery selectQuery = new SelectQuery();
            // Backslashes are doubled before quotes are escaped, so the backslash added for a
            // quote is not doubled again; \\srv\P'1 becomes \\\\srv\\P\'1 inside the WQL string
            // literal.
            selectQuery.QueryString = string.Format("SELECT * FROM Win32_Printer WHERE Name = '{0}'", printerName.Replace(@"\", @"\\").Replace("'", @"\'"));
            ManagementObjectSearcher moSearch = new ManagementObjectSearcher(scope, selectQuery);
            ManagementObjectCollection moReturn = moSearch.Get();
            // The loop returns after deleting the first match, so at most one printer is removed,
            // and false means no printer had that name.
            if (moReturn.Count != 0)
                foreach (ManagementObject m in moReturn)
                {
                    m.Delete();
                    return true;
                }

            return false;
        }

        public static void SetDefaultPrinter(string printerName)
        {
            if (printerName == null)
                throw new ArgumentException("Parameter cannot be empty", "printerName");

            ConnectionOptions connOption = new ConnectionOptions();
            connOption.EnablePrivileges = true;
            ManagementScope scope = new ManagementScope(ManagementPath.DefaultPath, connOption);
            scope.Connect();
            SelectQuery selectQuery = new SelectQuery();
            selectQuery.QueryString = string.Format("SELECT * FROM Win32_Printer WHERE Name = '{0}'", printerName.Replace(@"\", @"\\").Replace("'", @"\'"));
            ManagementObjectSearcher moSearch = new ManagementObjectSearcher(scope, selectQuery);
            ManagementObjectCollection moReturn = moSearch.Get();
            if (moReturn.Count != 0)
                foreach (ManagementObject m in moReturn)
                {
                    // Calls the WMI SetDefaultPrinter method on the first match only. When nothing
                    // matches, the method simply returns without any signal.
                    m.InvokeMethod("SetDefaultPrinter", new object[] { printerName });
                    return;
                }
        }

        public static void RenamePrinter(string printerName, string newPrinterName)
        {
            if (printerName == null)
                throw new ArgumentException("Parameter cannot be empty", "printerName");
            if (newPrinterName == null)
                throw new ArgumentException("Parameter cannot be empty", "newPrinterName");

            ConnectionOptions connOption = new ConnectionOptions();
            connOption.EnablePrivileges = true;
            ManagementScope scope = new ManagementScope(ManagementPath.DefaultPath, connOption);
            scope.Connect();
            SelectQuery selectQuery = new SelectQuery();
            selectQuery.QueryString = string.Format("SELECT * FROM Win32_Printer WHERE Name = '{0}'", printerName.Replace(@"\", @"\\").Replace("'", @"\'"));
            ManagementObjectSearcher moSearch = new ManagementObjectSearcher(scope, selectQuery);
            ManagementObjectCollection moReturn = moSearch.Get();
            if (moReturn.Count != 0)
                foreach (ManagementObject m in moReturn)
                {
                    // The WMI RenamePrinter method receives the new name. When no printer matches
                    // the old name, nothing happens.
                    m.InvokeMethod("RenamePrinter", new object[] { newPrinterName });
                    return;
                }
        }

        public static bool IsPrinterInstalled(string printerName)
        {
            if (printerName == null)
                throw new ArgumentException("Parameter cannot be empty", "printerName");

            ConnectionOptions connOption = new ConnectionOptions();
            connOption.EnablePrivileges = true;
            ManagementScope scope = new ManagementScope(ManagementPath.DefaultPath, connOption);
            scope.Connect();
            SelectQuery selectQuery = new SelectQuery();
            selectQuery.QueryString = string.Format("SELECT * FROM Win32_Printer WHERE Name = '{0}'", printerName.Replace(@"\", @"\\").Replace("'", @"\'"));
            ManagementObjectSearcher moSearch = new ManagementObjectSearcher(scope, selectQuery);
            ManagementObjectCollection moReturn = moSearch.Get();
            // True whenever the name query returns at least one Win32_Printer instance.
            return moReturn.Count > 0;
        }

        public static PrinterInfo GetPrinterInfo(string printerName)
        {
            if (printerName == null)
                throw new ArgumentException("Parameter cannot be empty", "printerName");

            ConnectionOptions connOption = new ConnectionOptions();
            connOption.EnablePrivileges = true;
            ManagementScope scope = new ManagementScope(ManagementPath.DefaultPath, connOption);
            scope.Connect();
            SelectQuery selectQuery = new SelectQuery();
            selectQuery.QueryString = string.Format("SELECT * FROM Win32_Printer WHERE Name = '{0}'", printerName.Replace(@"\", @"\\").Replace("'", @"\'"));
            ManagementObjectSearcher moSearch = new ManagementObjectSearcher(scope, selectQuery);
            ManagementObjectCollection moReturn = moSearch.Get();
            // This object is returned even when no printer matched, so the caller gets one with
            // only the values the constructor set.
            PrinterInfo pInfo = new PrinterInfo();
            bool val = false;
            foreach (ManagementObject printerObject in moReturn)
            {
                // A missing WMI property becomes an empty string, so none of the string fields is
                // left null when a printer was found.
                pInfo.Name = (printerObject["Name"] ?? string.Empty).ToString();
                pInfo.PortName = (printerObject["PortName"] ?? string.Empty).ToString();
                pInfo.DriverName = (printerObject["DriverName"] ?? string.Empty).ToString();
                pInfo.DeviceID = (printerObject["DeviceID"] ?? string.Empty).ToString();
                // Network is changed only when the WMI value parses as a boolean. If Shared does
                // not parse, the loop exits without setting it; in every case only the first match
                // is read.
                if(bool.TryParse((printerObject["Network"] ?? string.Empty).ToString(), out val))
                    pInfo.Network = val;
                if (!bool.TryParse((printerObject["Shared"] ?? string.Empty).ToString(), out val))
                    break;
                pInfo.Shared = val;
                break;
            }
           
            return pInfo;

        }
        #endregion
    }
}
