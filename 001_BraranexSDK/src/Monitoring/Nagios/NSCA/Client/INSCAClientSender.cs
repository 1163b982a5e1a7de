namespace Braranex.SDK.Monitoring.Nagios.NSCA.Client
{
    /// <summary>
    /// Describes a sender of passive checks to an NSCA server.
    /// </summary>
    public interface INSCAClientSender
    {
        /// <summary>
        /// The levels follow the passive check result codes, 0 to 3.
        /// </summary>
        bool SendPassiveCheck(Level level, string hostName, string serviceName,
            string message);
    }

    /// <summary>
    /// Passive check levels.
    /// </summary>
    public enum Level
    {
        OK = 0,
        Warning = 1,
        Critical = 2,
        Unknown = 3
    }
}
