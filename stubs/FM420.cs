// Stand-in for the FM420 USB reader and its SDK, which are not here. Open gives a handle; once a
// callback is registered, the reader delivers, on a thread of its own, the bytes of each file in
// the folder named by the environment variable FM420_SCANS as one scan each.
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace FM420
{
    public delegate void ScanCallback(byte[] data);

    public static class FM420Reader
    {
        private static readonly IntPtr Handle = new IntPtr(420);

        public static IntPtr Open() { return Handle; }

        public static void RegisterCallback(IntPtr handle, ScanCallback callback)
        {
            string folder = Environment.GetEnvironmentVariable("FM420_SCANS");
            if (handle != Handle || callback == null || String.IsNullOrEmpty(folder) || !Directory.Exists(folder)) { return; }
            Thread device = new Thread(() =>
            {
                foreach (string file in Directory.GetFiles(folder).OrderBy(f => f))
                {
                    Thread.Sleep(500);
                    callback(File.ReadAllBytes(file));
                }
            });
            device.IsBackground = true;
            device.Start();
        }

        /// <summary>
        /// Takes a command for the reader and answers with the count of bytes sent.
        /// </summary>
        public static int Send(IntPtr handle, byte[] data) { return handle == Handle ? data.Length : -1; }
    }
}
