/*
 * Tests SendToFTP against a real FTP server started for each test. The constructor picks a free
 * loopback port, launches the server rooted in a temp folder, and polls until it accepts
 * connections. Dispose kills the server and deletes the folder. Local files are written into the
 * same root, so an upload can be read back from disk.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace MakePDFRequestFTPTests
{
    /// <summary>
    /// Each test runs against its own pyftpdlib server (Debian's python3) on a free 127.0.0.1 port,
    /// anonymous and writable, rooted in a temporary folder that holds an "in" folder.
    /// </summary>
    public class SendToFTPTests : IDisposable
    {
        private readonly string root = Directory.CreateTempSubdirectory().FullName;
        private readonly string url;
        private readonly Process server;

        public SendToFTPTests()
        {
            // Binding port 0 makes the OS choose a free port; the probe is stopped so the server
            // can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Directory.CreateDirectory(Path.Combine(root, "in"));
            server = Process.Start("/usr/bin/python3",
                String.Format("-m pyftpdlib -i 127.0.0.1 -p {0} -w -d {1}", port, root));
            url = String.Format("ftp://127.0.0.1:{0}", port);
            // Up to 101 connection attempts 100 ms apart (about 10 s); when i reaches 100 the
            // filter is false and the SocketException fails the test.
            for (int i = 0; ; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    return;
                }
                catch (SocketException) when (i < 100)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            // WaitForExit ensures the server has exited before its root folder is deleted.
            server.Kill();
            server.WaitForExit();
            Directory.Delete(root, true);
        }

        [Fact]
        public void UploadsTheFileByteForByte()
        {
            byte[] bytes = new byte[5000];
            for (int i = 0; i < bytes.Length; i++)
            {
                // The byte cast wraps modulo 256, e.g. i=40 gives 280, stored as 24, so the bytes
                // vary and a truncated or shifted upload would differ.
                bytes[i] = (byte)(i * 7);
            }
            // The file lies outside "in", so in/sample.pdf can only appear through the upload.
            string file = Path.Combine(root, "sample.pdf");
            File.WriteAllBytes(file, bytes);

            Assert.True(MakePDFRequestFTP.MakePDFRequestFTP.SendToFTP(file, url + "/in"));
            Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(root, "in", "sample.pdf")));
        }

        [Fact]
        public void ReturnsFalseWhenTheFileOrFolderIsMissing()
        {
            string file = Path.Combine(root, "sample.txt");
            // At this point sample.txt does not exist yet.
            Assert.False(MakePDFRequestFTP.MakePDFRequestFTP.SendToFTP(file, url + "/in"));
            File.WriteAllText(file, "text");
            Assert.False(MakePDFRequestFTP.MakePDFRequestFTP.SendToFTP(file, url + "/missing"));
            // The failed upload must not leave the local file open.
            File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
        }
    }
}
