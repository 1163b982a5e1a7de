// Stand-in for the licence class of the paid PDF component, which no registry serves here.
// It always refuses: there is no key and no way around it.
using System;

namespace Aspose.Pdf
{
    /// <summary>
    /// Licence of the PDF component. This stand-in refuses every licence file.
    /// </summary>
    public class License
    {
        /// <summary>
        /// Always throws: no licence can be applied with this stand-in.
        /// </summary>
        public void SetLicense(string licenseName)
        {
            throw new InvalidOperationException(
                string.Format("The licence '{0}' cannot be applied: no licence is available.", licenseName));
        }
    }
}
