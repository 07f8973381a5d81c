/*
 * Downloads a file from a cloud share link into a folder, naming it from the response's
 * Content-Disposition header. Google Drive and vDisk links are fetched as given; Dropbox links
 * have their query swapped for "?dl=1". The response body is copied into the file and strSavePath
 * is set to its path; on every early return it keeps whatever the caller passed in. Exceptions
 * from creating the request or fetching the response are not caught and reach the caller.
 */
using System;
using System.Net;

using System.IO;
using System.Net.Mime;

namespace FoneSign.Class
{
    class DownLoadFromShareLink
    {
        public void DownLoad(CloudStorageType csType, string strURL, string strSaveFolder, ref string strSavePath)
        {
            DebugWriter.WriteLog("{DownLoadFromShareLink}[DownLoad]...");
            DebugWriter.WriteLog("csType : " + csType.ToString() + ", URL : " + strURL.ToString() + ", SaveFolder : " + strSaveFolder.ToString());
            String DownLoadURL = "";
            switch (csType)
            {
                case CloudStorageType.GoogleDrive:
                    DownLoadURL = strURL;
                    break;

                case CloudStorageType.DropBox:
                    
                        // A URL the Uri constructor cannot parse throws here, and the download
                        // ends with only a log entry.
                        try
                        {
                            if (new Uri(strURL).Query == null)
                            {
                                return;
                            }

                            if (strURL == null)
                            {
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            DebugWriter.WriteLog("Exception : " + ex.Message);
                            return;
                        }

                        // For example a Dropbox link whose query is "?dl=0" becomes the same link
                        // ending in "?dl=1"; a link with no query is used unchanged apart from
                        // HTML encoding.
                        if (new Uri(strURL).Query.Length > 0)
                        {
                            DownLoadURL = WebUtility.HtmlEncode(strURL.Replace(new Uri(strURL).Query, "?dl=1"));
                        }
                        else
                        {
                            DownLoadURL = WebUtility.HtmlEncode(strURL);
                        }

                    break;

                case CloudStorageType.vDisk:
                    DownLoadURL = strURL;
                    break;

                default:
                    break;
            }
            // Unknown storage types leave the URL empty, so no request is made.
            if (DownLoadURL.Equals(""))
            {
                return;
            }
            DebugWriter.WriteLog("DownLoadURL : " + DownLoadURL.ToString());
            DebugWriter.WriteLog("HttpWebRequest...");
            WebRequest req = WebRequest.Create(DownLoadURL);
            DebugWriter.WriteLog("HttpWebRequest...done");
            DebugWriter.WriteLog("GetResPonse...");
            WebResponse rep = req.GetResponse();
            DebugWriter.WriteLog("GetResPonse...done");

            try
            {
                foreach (string key in rep.Headers.AllKeys)
                {
                    DebugWriter.WriteLog(key + ": " + rep.Headers[key].ToString());
                }

                // The header lookup ignores case. Without this header there is no file name to
                // save under, so nothing is written.
                string cd = rep.Headers["content-disposition"];

                if (cd == null)
                {
                    DebugWriter.WriteLog("Cannot Identify File Type");
                    return;
                }
                if (cd.Length <= 0)
                {
                    DebugWriter.WriteLog("Cannot Identify File Type");
                    return;
                }

                ContentDisposition contentDisposition = new ContentDisposition(cd);
            
                String fileFullName = contentDisposition.FileName;
                if (fileFullName != null)
                {
                    // Keeps only the last path segment, so a name carrying folders such as
                    // "a\b.pdf" is saved as "b.pdf" inside strSaveFolder.
                    fileFullName = Path.GetFileName(fileFullName);
                }
                if (String.IsNullOrEmpty(fileFullName) || fileFullName == "." || fileFullName == "..")
                {
                    DebugWriter.WriteLog("Cannot Identify File Name");
                    return;
                }

                DebugWriter.WriteLog("Directory.Exists(" + strSaveFolder + ")");
                if (!Directory.Exists(strSaveFolder))
                {
                    Directory.CreateDirectory(strSaveFolder);
                    DebugWriter.WriteLog("CreateDirectory(" + strSaveFolder + ")");
                }

                strSavePath = strSaveFolder + "\\" + fileFullName;
                // FileMode.Create replaces any file of the same name already in the folder.
                FileStream fs = new FileStream(strSavePath, FileMode.Create);
                DebugWriter.WriteLog("Create File : " + strSavePath);

                try
                {
                    DebugWriter.WriteLog(fileFullName);
                    Stream st = rep.GetResponseStream();
                    byte[] buff = new byte[4096];
                    // Copies in 4096-byte chunks until Read returns 0 at the end of the stream.
                    int bufflen = st.Read(buff, 0, buff.Length);
                    while (bufflen > 0)
                    {
                        fs.Write(buff, 0, bufflen);
                        bufflen = st.Read(buff, 0, buff.Length);
                    };
                    fs.Flush();
                }
                finally
                {
                    // The file is closed even if the copy throws; the outer finally then closes
                    // the response.
                    fs.Close();
                }
            }
            finally
            {
                rep.Close();
            }
            DebugWriter.WriteLog("{DownLoadFromShareLink}[DownLoad]...done");
        }
    }
}
