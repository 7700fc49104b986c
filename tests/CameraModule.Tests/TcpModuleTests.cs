/*
 * Plays the host against a real TcpModule over loopback to check its line protocol both ways. Each
 * line the module receives comes out through ReadMessageEvent as a four-character wParam plus the
 * rest. Those lines are queued in a BlockingCollection, and Next takes them one at a time with a
 * timeout. HostSide wraps each accepted socket with a line reader and an auto-flushing writer. An
 * empty line or a host-side close must make the module connect again, so the listener accepts anew
 * each time.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace CameraModule.Tests
{
    /// <summary>
    /// Plays the host: a listener on 127.0.0.1:8080, where the module connects.
    /// </summary>
    public class TcpModuleTests
    {
        /// <summary>
        /// Bounds every wait, so a module that never connects or never answers fails the test after
        /// ten seconds instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        private sealed class HostSide : IDisposable
        {
            public readonly StreamReader Reader;
            public readonly StreamWriter Writer;
            private readonly TcpClient client;

            public HostSide(TcpClient accepted)
            {
                client = accepted;
                Reader = new StreamReader(client.GetStream());
                Writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
            }

            public void Dispose() => client.Dispose();
        }

        private static async Task<HostSide> Accept(TcpListener listener)
        {
            return new HostSide(await listener.AcceptTcpClientAsync().WaitAsync(Wait));
        }

        private static TcpReadDataEventArgs Next(BlockingCollection<TcpReadDataEventArgs> received)
        {
            Assert.True(received.TryTake(out TcpReadDataEventArgs line, Wait), "no line reached the module");
            return line;
        }

        [Fact]
        public async Task CommandsTravelBothWaysAndAnEmptyLineOrACloseReconnects()
        {
            var listener = new TcpListener(IPAddress.Loopback, 8080);
            listener.Start();
            TcpModule module = null;
            try
            {
                // The constructor runs on another task while the test waits to accept its
                // connection; both waits are bounded by Wait.
                Task<TcpModule> connecting = Task.Run(() => new TcpModule());
                using HostSide host = await Accept(listener);
                module = await connecting.WaitAsync(Wait);
                var received = new BlockingCollection<TcpReadDataEventArgs>();
                module.ReadMessageEvent += (s, e) => received.Add(e);

                host.Writer.WriteLine("COMM100");
                TcpReadDataEventArgs command = Next(received);
                // COMM100 splits into wParam COMM and lParam 100, that is, the first four
                // characters and the rest.
                Assert.Equal(("COMM", "100"), (command.wParam, command.lParam));

                module.SendTcpMessage("ATRA", "101");
                Assert.Equal("ATRA101", await host.Reader.ReadLineAsync().WaitAsync(Wait));

                // Several lines in one packet: each is delivered, and a line of four characters is dropped.
                host.Writer.Write("ATCM\r\nTOPV640,480\r\nCOMM102\r\n");
                command = Next(received);
                Assert.Equal(("TOPV", "640,480"), (command.wParam, command.lParam));
                command = Next(received);
                Assert.Equal(("COMM", "102"), (command.wParam, command.lParam));

                // An empty line makes the module drop this connection and open a new one, which is
                // accepted below.
                host.Writer.WriteLine();
                using HostSide again = await Accept(listener);
                again.Writer.WriteLine("FCOR100");
                command = Next(received);
                Assert.Equal(("FCOR", "100"), (command.wParam, command.lParam));

                // The host closing the connection also makes the module reconnect.
                again.Dispose();
                using HostSide third = await Accept(listener);
                third.Writer.WriteLine("COMM100");
                command = Next(received);
                Assert.Equal(("COMM", "100"), (command.wParam, command.lParam));
                // Nothing else is queued, so neither the four-character ATCM line nor the empty
                // line raised an event.
                Assert.Empty(received);
            }
            finally
            {
                // Runs even when an assertion fails, so the module's connection does not outlive
                // the test.
                module?.CloseTcp();
                listener.Stop();
            }
        }
    }
}
