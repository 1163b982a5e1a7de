/*
 * Writes STX command files into a temporary directory and checks how StxFileInfo turns them into
 * job flags and a list of documents. Each line is an '@KEY=value' or a bare '@KEY' command.
 * '@FAXS' and '@NO_FAXS' end a document, and a file with neither still yields one document. The
 * tests show which settings apply per document and which apply to the whole file: layout, delivery
 * mode, ids, fax and mail data, and file names. Parse errors surface as a nested
 * StxParsingFileException, and raw bytes are kept one char per byte.
 */
using System.IO;
using System.Linq;
using Braranex.SDK.Abal;
using Xunit;

namespace Braranex.SDK.Tests
{
    public class StxFileInfoTests
    {
        static StxFileInfo Parse(TempDirectory dir, params string[] lines)
        {
            // Lines are joined with CRLF. The file is named job.stx, and the numbered document
            // names are built from that name.
            return new StxFileInfo(dir.Write("job.stx", string.Join("\r\n", lines)));
        }

        [Fact]
        public void DeliveredAndNotDeliveredDocumentsGetNumberedNames()
        {
            using (var dir = new TempDirectory())
            {
                // Three documents, each ended by @FAXS or @NO_FAXS. The first sets @PIDX, the
                // second sets @MPDX and @FAXN, and the third sets @EMAI but ends with @NO_FAXS.
                var stx = Parse(dir, "@ESEG=STA", "@HIDDEN", "@PATH=/srv/pub",
                    "@LARG=132", "@PIDX=1", "@IPRE=MAIL", "@RIGA=a", "@FAXS",
                    "@LARG=080", "@MPDX=7", "@IPRE=FAX", "@FAXN=0115550102", "@RIGA=b", "@FAXS",
                    "@LARG=099", "@EMAI=x@example.com", "@RIGA=c", "@NO_FAXS");

                Assert.False(stx.IsPreview);
                Assert.True(stx.IsHiddenExecution);
                Assert.Equal("/srv/pub", stx.PublicationPath);
                Assert.Equal(ManageDocumentOptions.Publish, stx.ManageDocument);
                var docs = stx.DocumentsInfo.ToList();
                // With several documents and no @OUTPUTFILE, each document is named after the STX
                // file plus a four-digit counter starting at 1, in the same folder: job.stx gives
                // job_0001.pdf to job_0003.pdf.
                Assert.Equal(new[] { "job_0001.pdf", "job_0002.pdf", "job_0003.pdf" },
                    docs.Select(d => Path.GetFileName(d.DocumentPath)));
                Assert.Equal(Path.Combine(dir.Path, "job_0001.pdf"), docs[0].DocumentPath);
                Assert.Equal(new[] { StxDocumentLayoutTypes.Normal132Chars, StxDocumentLayoutTypes.Normal80Chars, StxDocumentLayoutTypes.Normal99Chars },
                    docs.Select(d => d.LayoutType).ToArray());
                // @IPRE gives Mail and Fax. @NO_FAXS gives NotDeliver and leaves Mail and Fax null
                // even though @EMAI was set.
                Assert.Equal(new[] { DeliveryModes.Mail, DeliveryModes.Fax, DeliveryModes.NotDeliver },
                    docs.Select(d => d.DeliveryMode).ToArray());
                Assert.Equal(1u, docs[0].PrintID);
                Assert.Equal(7u, docs[1].ArchiviationID);
                Assert.Null(docs[0].Fax);
                Assert.Equal("0115550102", docs[1].Fax.FaxNumber);
                Assert.Null(docs[2].Mail);
                Assert.Null(docs[2].Fax);
            }
        }

        [Fact]
        public void SingleDocumentUsesOutputFile()
        {
            using (var dir = new TempDirectory())
            {
                // @OUTPUTFILE gives the single document its path directly, and @AVES=LOCAL maps to
                // OnClient. Without @ESEG=STA, IsPreview is true and ManageDocument is Send.
                var stx = Parse(dir, "@OUTPUTFILE=/out/invoice.pdf", "@AVES=LOCAL", "@LARG=PRO");

                Assert.True(stx.IsPreview);
                Assert.Equal(ManageDocumentOptions.Send, stx.ManageDocument);
                Assert.Equal(ManageGenerationLocations.OnClient, stx.ManageGenerationLocation);
                Assert.Equal("/out/invoice.pdf", stx.DocumentsInfo.Single().DocumentPath);
            }
        }

        [Fact]
        public void LayoutRules()
        {
            using (var dir = new TempDirectory())
            {
                // One @LARG for the whole file is shared; two layouts in a packet give Other; a
                // HighQuality packet needs no @RIGA, any other one does.
                var shared = Parse(dir, "@LARG=080", "@RIGA=a", "@FAXS", "@RIGA=b", "@FAXS").DocumentsInfo.ToList();
                Assert.Equal(2, shared.Count);
                Assert.All(shared, d => Assert.Equal(StxDocumentLayoutTypes.Normal80Chars, d.LayoutType));

                var mixed = Parse(dir, "@LARG=132", "@LARG=080", "@RIGA=a", "@FAXS",
                    "@LARG=PRO", "@FAXS", "@LARG=132", "@FAXS",
                    "@LARG=132", "@RIGA=\u0001x", "@FAXS").DocumentsInfo.ToList();
                Assert.Equal(new[] { StxDocumentLayoutTypes.Other, StxDocumentLayoutTypes.HighQuality, StxDocumentLayoutTypes.Other },
                    mixed.Select(d => d.LayoutType).ToArray());
            }
        }

        [Fact]
        public void MailListsAndSubject()
        {
            using (var dir = new TempDirectory())
            {
                // No @FAXS, so the whole file is one document. @EMAI holds a ';'-separated list
                // that is split into recipients.
                var mail = Parse(dir, "@FROM=me@example.com", "@LARG=PRO",
                    "@EMAI=a@example.com;b@example.com", "@CC__=c@example.com", "@CCN_=d@example.com",
                    "@OGGE=ignored", "@TITO=Invoice", "@TIFE=Order 12", "@CORP=Hello",
                    "@FILE=/tmp/x.pdf").DocumentsInfo.Single().Mail;

                Assert.Equal("me@example.com", mail.Sender);
                Assert.Equal(new[] { "a@example.com", "b@example.com" }, mail.Recipients);
                Assert.Equal(new[] { "c@example.com" }, mail.CCRecipients);
                Assert.Equal(new[] { "d@example.com" }, mail.BCCRecipients);
                // The subject is @TITO and @TIFE joined with ' - '. The @OGGE value does not
                // appear in it.
                Assert.Equal("Invoice - Order 12", mail.Subject);
                // TrimEnd allows trailing whitespace or line breaks after the @CORP text.
                Assert.Equal("Hello", mail.Body.TrimEnd());
                Assert.Equal(new[] { "/tmp/x.pdf" }, mail.Attachments);
            }
        }

        [Fact]
        public void NonNumericPrintIdThrowsWithInnerException()
        {
            using (var dir = new TempDirectory())
            {
                // The outer StxParsingFileException wraps an inner one whose message names PIDX,
                // so the failing command can be identified.
                var ex = Assert.Throws<StxParsingFileException>(() => Parse(dir, "@LARG=PRO", "@PIDX=abc"));
                Assert.IsType<StxParsingFileException>(ex.InnerException);
                Assert.Contains("PIDX", ex.InnerException.Message);
            }
        }

        [Fact]
        public void EveryByteOfTheFileSurvives()
        {
            using (var dir = new TempDirectory())
            {
                string path = Path.Combine(dir.Path, "job.stx");
                // After '@RIGA=' come the bytes 0x1B, 0xE8 and 0xFF, and the first line ends with
                // LF only. The expected string requires each byte to become the char with the same
                // code, as Latin-1 does and UTF-8 decoding would not.
                File.WriteAllBytes(path, new byte[] { (byte)'@', (byte)'L', (byte)'A', (byte)'R', (byte)'G', (byte)'=', (byte)'P', (byte)'R', (byte)'O', 10,
                    (byte)'@', (byte)'R', (byte)'I', (byte)'G', (byte)'A', (byte)'=', 0x1B, 0xE8, 0xFF });

                var raw = new StxFileInfo(path).DocumentsInfo.Single().RawData.Last();
                Assert.Equal("@RIGA=\u001B\u00E8\u00FF", raw);
            }
        }
    }
}
