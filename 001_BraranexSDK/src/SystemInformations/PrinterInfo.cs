/*
 * Holds descriptive values for one printer as settable properties and does no work of its own.
 */
namespace Braranex.SDK.SystemInformations
{
    public class PrinterInfo
    {
        public string Name
        {
            get;
            set;
        }

        public string PortName
        {
            get;
            set;
        }

        public string DriverName
        {
            get;
            set;
        }

        public string DeviceID
        {
            get;
            set;
        }

        public bool Shared
        {
            get;
            set;
        }


        /// <summary>
        /// Only code in the same assembly can set Network; any code can read it.
        /// </summary>
        public bool Network
        {
            get;
            internal set;
        }
    }
}
