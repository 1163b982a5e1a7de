/*
 * Loads the Aspose PDF license from the file named Aspose.Pdf.lic and records in Initialized
 * whether the latest Initialize call succeeded.
 */
using System;

namespace Braranex.Print.AsposeLibs
{
    public static class MyLib
    {
        //License Info from Aspose
         private static bool _initialized = false;
         public static bool Initialized { get { return _initialized; } }
            [System.Diagnostics.DebuggerStepThrough]
            public static void Initialize()
            {
                try
                {

               // Cleared first so a failed repeat call leaves Initialized false instead of keeping
               // an earlier success.
               _initialized = false;

                Aspose.Pdf.License pdfLicense = new Aspose.Pdf.License();
                pdfLicense.SetLicense("Aspose.Pdf.lic");

                // Reached only when SetLicense returns without throwing.
                _initialized = true;
                 }
                catch(Exception ex)
                {
                    throw ex;
                }
            }
    }
}
