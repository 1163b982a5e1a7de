/*
 * Loads the STX file named by the only argument, then prints its file-level settings and one block
 * per document with layout, delivery, print id and, when present, mail and fax details. The exit
 * code is 2 for a wrong argument count, 1 when parsing throws StxParsingFileException, and 0 after
 * printing.
 */
using System;
using Braranex.SDK.Abal;

namespace StxInfo
{
    /// <summary>
    /// Prints what an STX print file describes: its file-level values and its documents.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Zero arguments and two or more both print the usage and return 2, so this case is
            // told apart from a parse failure, which returns 1.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: StxInfo <file.stx>");
                return 2;
            }

            StxFileInfo stx;
            try
            {
                stx = new StxFileInfo(args[0]);
            }
            catch (StxParsingFileException ex)
            {
                // The inner message is added when there is one; otherwise nothing follows the
                // colon. Exceptions of any other type are not caught and leave Main.
                Console.Error.WriteLine("{0}: {1}", ex.Message,
                    ex.InnerException == null ? string.Empty : ex.InnerException.Message);
                return 1;
            }

            Console.WriteLine("Preview: {0}", stx.IsPreview);
            Console.WriteLine("Hidden: {0}", stx.IsHiddenExecution);
            Console.WriteLine("Publication path: {0}", stx.PublicationPath);
            Console.WriteLine("Manage document: {0}", stx.ManageDocument);
            Console.WriteLine("Generation location: {0}", stx.ManageGenerationLocation);
            foreach (StxDocumentInfo document in stx.DocumentsInfo)
            {
                Console.WriteLine();
                Console.WriteLine("Document: {0}", document.DocumentPath);
                Console.WriteLine("  Layout: {0}", document.LayoutType);
                Console.WriteLine("  Delivery: {0}", document.DeliveryMode);
                Console.WriteLine("  Print id: {0}", document.PrintID);
                // Mail and Fax are each printed only when set.
                if (document.Mail != null)
                {
                    Console.WriteLine("  Mail to: {0}", string.Join("; ", document.Mail.Recipients));
                    Console.WriteLine("  Subject: {0}", document.Mail.Subject);
                }
                if (document.Fax != null)
                {
                    Console.WriteLine("  Fax number: {0}", document.Fax.FaxNumber);
                }
            }
            return 0;
        }
    }
}
