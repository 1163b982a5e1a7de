namespace Braranex.SDK.Tracing
{
    /// <summary>
    /// Modalities of trace files cleaning.
    /// </summary>
    public enum CleanModalities
    {
        /// <summary>
        /// Never keeps trace files; the other values pick the moment of cleaning.
        /// </summary>
        Never = 0,
        OnInitialization = 1,
        OnDispose = 2,
        OnTimer = 3
    }

    /// <summary>
    /// File size units.
    /// </summary>
    public enum FileSizeFormats
    {
        B = 0,
        Kb = 1,
        Mb = 2,
        Gb = 3
    }
}
