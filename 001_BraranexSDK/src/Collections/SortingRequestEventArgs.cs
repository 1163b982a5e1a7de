using System;

namespace Braranex.SDK.Collections
{
    /// <summary>
    /// Data of the event fired when collection items are required to be sorted.
    /// </summary>
    public class SortingRequestEventArgs : EventArgs
    {
    }
}
