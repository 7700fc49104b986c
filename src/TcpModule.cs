/*
 * Keeps a line-based TCP client connection to port 8080 on the local machine and raises
 * ReadMessageEvent for each received line longer than four characters. Construction blocks,
 * retrying every second, until a connection succeeds, and each success starts a reader thread. Any
 * read error or empty line closes everything and starts a new thread that reconnects the same way.
 * SendTcpMessage writes on the current connection.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace CameraModule
{
    public class TcpModule
    {
        #region 이벤트

        public event EventHandler<TcpReadDataEventArgs> ReadMessageEvent;

        #endregion 이벤트

        private TcpListener tcp_listener;

        private TcpClient tcp_client;
        private StreamReader tcp_reader;
        private StreamWriter tcp_writer;
        private NetworkStream myNetworkStream;
        private Thread tcp_thread;
        /// <summary>
        /// True while connected: it ends the reconnect loop and keeps the reader loop running, and
        /// CloseTcp clears it.
        /// </summary>
        private Boolean tcp_connected;

        public TcpModule()
        {
            ConnectLoop();
        }

        private void ReadTcpMessage()
        {
            while (tcp_connected == true)
            {
                try
                {
                    Thread.Sleep(5);
                    // Polls every 5 ms and reads only when bytes are waiting or the host has closed
                    // the connection (the socket polls readable with no bytes, and ReadLine returns
                    // null), so ReadLine doesn't start on an idle connection. Lines that arrived in
                    // the same packet wait in the reader's buffer, not on the socket, so they are
                    // read before polling again.
                    if (myNetworkStream.CanRead && (tcp_client.Available > 0 || tcp_client.Client.Poll(0, SelectMode.SelectRead)))
                    do
                    {
                        string readMessage = tcp_reader.ReadLine();

                        if (!string.IsNullOrEmpty(readMessage))
                        {
                            // Lines of four characters or fewer are dropped without notice.
                            if (readMessage.Length > 4)
                            {
                                TcpReadDataEventArgs readData = new TcpReadDataEventArgs(readMessage);

                                Console.WriteLine(readMessage + " 수신 완료");
                                ReadMessageEvent?.Invoke(null, readData);
                            }
                        }
                        else
                        {
                            // A null or empty line closes the connection and starts reconnecting;
                            // this reader loop then exits because CloseTcp cleared the running
                            // flag.
                            CloseTcp();
                            {
                                Console.WriteLine("통신 연결 실패!!!!!");

                                Thread newThread = new Thread(new ThreadStart(ConnectLoop));
                                newThread.Start();
                            }
                        }
                    }
                    while (tcp_connected && tcp_reader.Peek() >= 0);
                }
                catch (Exception)
                {
                    Console.WriteLine("통신 연결 예외!!!!!");

                    CloseTcp();
                    Thread newThread = new Thread(new ThreadStart(ConnectLoop));
                    newThread.Start();
                }
            }
        }

        private void ConnectLoop()
        {
            while (!tcp_connected)
            {
                Thread.Sleep(1000);
                NewTcp();
            }
        }

        public void NewTcp()
        {
            try
            {
                string ip = "127.0.0.1";
                int port = 8080;

                tcp_client = new TcpClient();
                tcp_client.Connect(ip, port);
                // A read that waits longer than 500 ms throws, and the reader loop treats that as
                // a lost connection.
                tcp_client.ReceiveTimeout = 500;
                myNetworkStream = tcp_client.GetStream();
                tcp_connected = true;
                tcp_reader = new StreamReader(myNetworkStream);
                tcp_writer = new StreamWriter(myNetworkStream);

                tcp_thread = new Thread(new ThreadStart(ReadTcpMessage));
                tcp_thread.Start();

                Console.WriteLine("통신 연결 완료!!");
            }
            catch (Exception)
            {
                tcp_client.Close();
                Console.WriteLine("여길 탄다고?");
            }
        }

        public void SendTcpMessage(string wParam, string lParam)
        {
            // Sends both parts as one line with no separator, so "ZCRQ" and "100" become
            // "ZCRQ100".
            string sendMessage = wParam + lParam;

            tcp_writer.WriteLine(sendMessage);
            tcp_writer.Flush();
        }

        /// <summary>
        /// Clearing the flag first stops the reader loop and lets ConnectLoop run again; each
        /// resource is closed only if it is set.
        /// </summary>
        public void CloseTcp()
        {
            tcp_connected = false;

            if (tcp_reader != null)
            {
                tcp_reader.Close();
            }

            if (tcp_writer != null)
            {
                tcp_writer.Close();
            }

            if (tcp_listener != null)
            {
                tcp_listener.Stop();
            }

            if (tcp_client != null)
            {
                tcp_client.Close();
            }
        }
    }
}
