/*
 * Turns one image file into a single-page PDF with PdfSharp. The page takes the image's size in
 * points and the image is drawn at its top-left corner, so it fills the page. Returns 0 on
 * success, -1 when the image cannot be loaded and -2 when loading yields null, matching the
 * ERR_CONVERTTOPDF values.
 */
using System;
using PdfSharp.Pdf;
using PdfSharp.Drawing;

namespace FoneSign.Class
{
    class ConvertToPDF
    {
        public enum ERR_CONVERTTOPDF
        {
            SUCCESS = 0,
            NOT_SUPPORT_FORMAT = -1,
            CONVERT_FAILED = -2,
        }

        public int ConvertImageToPDF(String strSrcFile, String strDstFile)
        {            
            DebugWriter.WriteLog("{ConvertToPDF}[ConvertImageToPDF]...");
             
            int retCode = 0;
            PdfDocument pdf = new PdfDocument();
            PdfPage ImgPage = pdf.AddPage();                              
            XImage image = null;
            try
            {
                image = XImage.FromFile(strSrcFile);
            }
            catch (Exception ex)                 
            {
                DebugWriter.WriteLog("XImage.FromFile failed!, SrcFile : " + strSrcFile);
                DebugWriter.WriteLog("Exception : " + ex.Message);
                // -1 is NOT_SUPPORT_FORMAT, returned for any load exception, including a file that
                // does not exist.
                return -1;
            }
            if (image == null)
            {
                DebugWriter.WriteLog("xImg == null!");
                return -2;
            }

            
            ImgPage.Height = image.PointHeight;
            ImgPage.Width = image.PointWidth;

            XGraphics graphics = XGraphics.FromPdfPage(ImgPage);

            graphics.DrawImage(image, new XPoint(0, 0));
            graphics.Dispose();


            // Errors from Save are not caught here and reach the caller.
            pdf.Save(strDstFile);
            image.Dispose();
            DebugWriter.WriteLog("{ConvertToPDF}[ConvertImageToPDF]...done");
            return retCode;
        }

    }
}
