/*
 * Drives DownLoadFromShareLink against a local HttpListener and checks ConvertToPDF's image
 * conversion. Each test instance gets a free port, a temporary folder with a random name and a
 * background thread that answers every request with the same short PDF body. Dispose closes the
 * listener, which ends that thread, and deletes the folder if a test made it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FoneSign.Class;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace FoneSign.Tests
{
    public class SharedLinkTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without dashes, so the name is a plain folder name.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "FoneSignTest" + Guid.NewGuid().ToString("N"));
        readonly HttpListener listener = new HttpListener();
        readonly string baseUrl;
        string requestedQuery;

        // A small HTTP server on 127.0.0.1: a path ending in "/nofile" is answered without
        // Content-Disposition, any other with the file name "shared.pdf".
        public SharedLinkTests()
        {
            // Port 0 lets the system pick a free port; the socket is stopped at once so
            // HttpListener can take that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            baseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    // Keeps the last query so a test can check the URL the downloader really asked
                    // for.
                    requestedQuery = context.Request.Url.Query;
                    // Only the path is checked; the query plays no part in choosing the response.
                    if (!context.Request.Url.AbsolutePath.EndsWith("/nofile"))
                    {
                        context.Response.AddHeader("Content-Disposition", "attachment; filename=\"shared.pdf\"");
                    }
                    byte[] body = Encoding.ASCII.GetBytes("%PDF-1.4 test body");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        public void Dispose()
        {
            // Closing makes the blocked GetContext throw, which Serve catches to leave its loop.
            listener.Close();
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void DropboxLinkIsAskedForWithDl1AndSavedUnderItsContentDispositionName()
        {
            string saveFolder = Path.Combine(folder, "FoneSign");
            string savePath = "";

            // The link ends in ?dl=0 and the server sees ?dl=1, showing the DropBox parameter is
            // rewritten; savePath comes back through ref as the full file path.
            new DownLoadFromShareLink().DownLoad(CloudStorageType.DropBox, baseUrl + "s/abc/shared.pdf?dl=0", saveFolder, ref savePath);

            Assert.Equal("?dl=1", requestedQuery);
            Assert.Equal(saveFolder + "\\shared.pdf", savePath);
            Assert.Equal("%PDF-1.4 test body", File.ReadAllText(Path.Combine(saveFolder, "shared.pdf")));
        }

        [Fact]
        public void ResponseWithoutContentDispositionIsClosedAndSavesNothing()
        {
            string savePath = "unchanged";

            // The response is closed: a host gets two connections by default, so two responses
            // left open would hold the third request back.
            Task downloads = Task.Run(() =>
            {
                for (int i = 0; i < 3; i++)
                {
                    // A GoogleDrive link to /nofile gets no file name, so nothing should be
                    // written.
                    new DownLoadFromShareLink().DownLoad(CloudStorageType.GoogleDrive, baseUrl + "nofile", folder, ref savePath);
                }
            });

            // The ten-second limit turns a blocked third request into a failure instead of a hang.
            Assert.True(downloads.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal("unchanged", savePath);
            // The save folder was never created, since no download produced a file.
            Assert.False(Directory.Exists(folder));
        }

        [Fact]
        public void ImageBecomesOnePagePdfOfItsSizeAndOtherFilesAreRefused()
        {
            Directory.CreateDirectory(folder);
            string png = Path.Combine(folder, "photo.png");
            string pdf = Path.Combine(folder, "photo.pdf");
            using (Bitmap bitmap = new Bitmap(60, 40))
            {
                // At 72 dpi one pixel is one PDF point, so 60 by 40 pixels should give a 60 by 40
                // point page.
                bitmap.SetResolution(72, 72);
                bitmap.Save(png, ImageFormat.Png);
            }

            // 0 means converted; the text file below gives -1.
            Assert.Equal(0, new ConvertToPDF().ConvertImageToPDF(png, pdf));
            PdfDocument document = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
            Assert.Equal(1, document.PageCount);
            // Compared to one decimal place, allowing rounding of the page size.
            Assert.Equal(60, document.Pages[0].Width.Point, 1);
            Assert.Equal(40, document.Pages[0].Height.Point, 1);

            string text = Path.Combine(folder, "notes.txt");
            File.WriteAllText(text, "not an image");
            Assert.Equal(-1, new ConvertToPDF().ConvertImageToPDF(text, Path.Combine(folder, "notes.pdf")));
        }
    }
}
