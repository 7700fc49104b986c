/*
 * A plain stand-in for the host laser-marking program, which cannot be had. It does the host's
 * part of the protocol only, nothing else of the host:
 *  - before starting the module it listens on 127.0.0.1:8080 and creates the memory map
 *    "CAMERAIMAGEDATA" and the mutex "CAMERAIMAGEDATA_MUTEX";
 *  - it starts the module as "CameraModule.exe <own process id> <language>", so the module's
 *    host-alive check finds this process;
 *  - it sends each line typed on stdin to the module as one line (e.g. "COMM100", "TOPV640,480")
 *    and prints each line the module sends back (e.g. "CMID1234", "ATRA101");
 *  - it polls the map and saves each new frame as frame.png in the current directory.
 * It ends when stdin closes or the module exits.
 * Usage: HostStandIn.exe [path\to\CameraModule.exe] [ko|zh|de|ja|fr|en]
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace HostStandIn
{
    internal static class Program
    {
        const string MapName = "CAMERAIMAGEDATA";       // MessageInfo.MemoryMapName
        const string MutexName = MapName + "_MUTEX";    // as the module builds it when writing
        const long MapSize = 20L * 1024 * 1024;         // header plus one full PNG frame
        const int HeaderSize = 20;                      // double width, double height, int32 length

        static readonly object SendLock = new object();
        static NetworkStream current;                   // the module's connection, or null

        static int Main(string[] args)
        {
            string exe = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(
                AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..",
                "src", "bin", "Debug", "net48", "CameraModule.exe"));
            string language = args.Length > 1 ? args[1] : "en";
            if (!File.Exists(exe))
            {
                Console.Error.WriteLine("module not found: " + exe);
                return 1;
            }

            // The module opens the mutex with initiallyOwned = true; that ownership is only
            // granted (and then never fully released) when the module is the one creating it.
            var mutex = new Mutex(false, MutexName, out bool createdMutex);
            if (!createdMutex) Console.WriteLine("note: " + MutexName + " already existed");
            var map = MemoryMappedFile.CreateOrOpen(MapName, MapSize);
            var listener = new TcpListener(IPAddress.Loopback, 8080);
            listener.Start();

            int ownId = Process.GetCurrentProcess().Id;
            var start = new ProcessStartInfo(exe, ownId + " " + language) { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(exe) };
            var module = new Process { StartInfo = start, EnableRaisingEvents = true };
            module.Exited += (s, e) => { Console.WriteLine("module exited"); Environment.Exit(0); };
            module.Start();
            Console.WriteLine($"started {exe} {ownId} {language} (pid {module.Id})");
            Console.WriteLine("frames go to " + Path.GetFullPath("frame.png") + "; type lines to send, Ctrl+Z to end");

            StartBackground(() => AcceptLoop(listener));
            StartBackground(() => WatchMap(map, mutex));

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // An empty line would make the module drop the connection and reconnect.
                if (line.Length > 0) Send(line);
            }
            Console.WriteLine("stdin closed; the module ends itself once this process is gone");
            GC.KeepAlive(mutex);
            GC.KeepAlive(map);
            return 0;
        }

        static void StartBackground(ThreadStart work) => new Thread(work) { IsBackground = true }.Start();

        // The module reconnects after a dropped connection, so accept again each time.
        static void AcceptLoop(TcpListener listener)
        {
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    lock (SendLock) current = stream;
                    Console.WriteLine("module connected");
                    try
                    {
                        var reader = new StreamReader(stream, Encoding.UTF8);
                        string line;
                        while ((line = reader.ReadLine()) != null) Console.WriteLine("<< " + line);
                    }
                    catch (IOException) { }
                    lock (SendLock) current = null;
                    Console.WriteLine("module connection dropped; waiting for it to reconnect");
                }
            }
        }

        static void Send(string line)
        {
            lock (SendLock)
            {
                if (current == null) { Console.WriteLine("(not connected; line not sent)"); return; }
                // The whole line in one write: the module times out a line that arrives in parts.
                byte[] bytes = Encoding.UTF8.GetBytes(line + "\r\n");
                try { current.Write(bytes, 0, bytes.Length); }
                catch (IOException ex) { Console.WriteLine("send failed: " + ex.Message); }
            }
        }

        static void WatchMap(MemoryMappedFile map, Mutex mutex)
        {
            using (var view = map.CreateViewAccessor(0, MapSize))
            using (var sha = SHA256.Create())
            {
                string lastHash = null, lastNote = null;
                int frames = 0;
                while (true)
                {
                    Thread.Sleep(300);
                    double width = 0, height = 0;
                    byte[] png = null;
                    string note = null;
                    bool owned;
                    try { owned = mutex.WaitOne(1000); }
                    catch (AbandonedMutexException) { owned = true; note = "mutex was abandoned by the module"; }
                    if (!owned) note = "mutex not obtained within 1 s";
                    else
                    {
                        try
                        {
                            width = view.ReadDouble(0);
                            height = view.ReadDouble(8);
                            int length = view.ReadInt32(16);
                            if (length < 0 || length > MapSize - HeaderSize) note = "bad PNG length " + length;
                            else if (length > 0) view.ReadArray(HeaderSize, png = new byte[length], 0, length);
                        }
                        finally { mutex.ReleaseMutex(); }
                    }
                    if (note != null && note != lastNote) Console.WriteLine(note);
                    lastNote = note;
                    if (png == null) continue;

                    string hash = Convert.ToBase64String(sha.ComputeHash(png));
                    if (hash == lastHash) continue;
                    lastHash = hash;
                    File.WriteAllBytes("frame.png", png);
                    Console.WriteLine($"frame {++frames}: {width} x {height}, {png.Length} bytes -> frame.png");
                }
            }
        }
    }
}
