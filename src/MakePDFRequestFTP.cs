using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Text;
using System.Net;
using System.IO;

namespace MakePDFRequestFTP
{
    public class MakePDFRequestFTP
    {
        private const int IDOK = 1;
        public MakePDFRequestFTP()
        {
        }

        /// <summary>
        /// The MarshalAs attributes let native callers pass LPTStr strings. Returns true only after
        /// the server response is read; any exception is written to debug output and turns into
        /// false.
        /// </summary>
        public static bool SendToFTP([MarshalAs(UnmanagedType.LPTStr)] string sFileName,
            [MarshalAs(UnmanagedType.LPTStr)] string sFtpURL)
        {
            try
            {
                // The target URL is the folder URL plus "/" plus the bare file name, so a trailing
                // slash on sFtpURL yields a double slash in the path.
                string sFullFTPURL = String.Format("{0}/{1}", sFtpURL, Path.GetFileName(sFileName));
                Debug.WriteLine(String.Format("Attempting to upload '{0}'", sFullFTPURL));
                //initialise the usual settings
                Uri u = new Uri(sFullFTPURL);

                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(u);

                //open the stream to the destination file of FTP server using the STOR FTP method
                request.Method = WebRequestMethods.Ftp.UploadFile;

                int length = 100;
                using (StreamReader sourceStream = new StreamReader(sFileName))
                {
                    // The file is decoded as text and re-encoded as UTF-8 just to measure length.
                    byte[] data = Encoding.UTF8.GetBytes(sourceStream.ReadToEnd());
                    // This count can differ from the file's byte size and is not used for the
                    // upload.
                    length = data.Length;
                }
                byte[] buffer = new byte[2048];
                int totalBytes = 0;
                int bytesRead = 0;

                //Open the local file as a FileStream
                using FileStream fs = File.OpenRead(sFileName);
                //open the FTP stream to write
                using Stream stream = request.GetRequestStream();
                do
                {
                    // Read returns 0 only at end of file, so the loop ends there; the final Write
                    // of zero bytes sends nothing.
                    bytesRead = fs.Read(buffer, 0, buffer.Length);
                    stream.Write(buffer, 0, bytesRead);
                    totalBytes = totalBytes + bytesRead;
                } while (bytesRead != 0);

                fs.Close();

                //close the FTP stream
                stream.Close();
            

                //get the response to the FTP stream
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
            

                //Get the status of the FTP operation
                Debug.WriteLine(String.Format("Append status: {0}", response.StatusDescription));

                //close the connection
                response.Close();
                return true;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
                Debug.WriteLine(e.StackTrace);
            }

            return false;
        }
    }
}
