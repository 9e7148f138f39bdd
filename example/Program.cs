using System;
using System.Diagnostics;

namespace MakePDFRequestFTPExample
{
    public class Program
    {
        /// <summary>
        /// Uploads args[0] to the FTP folder URL args[1]; the library's debug lines go to the console.
        /// </summary>
        public static void Main(string[] args)
        {
            Trace.Listeners.Add(new ConsoleTraceListener());
            bool sent = MakePDFRequestFTP.MakePDFRequestFTP.SendToFTP(args[0], args[1]);
            Console.WriteLine(String.Format("SendToFTP returned {0}", sent));
        }
    }
}
