namespace Braranex.SDK.Monitoring
{
    /// <summary>
    /// Settings of a monitoring service.
    /// </summary>
    public class MonitoringServiceSettings
    {
    }
}
