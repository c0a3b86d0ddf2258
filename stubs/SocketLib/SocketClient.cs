// Stand-in for the outside socket library SocketLib, which is not in the repository: the client
// connection the update client calls, on .NET's TcpClient.
using System;
using System.Net.Sockets;
using System.Threading;
using SocketLib.Delegate;

namespace SocketLib.Client
{
    public class SocketClient
    {
        private TcpClient tcp;
        private NetworkStream stream;
        private readonly object sendLock = new object();

        public int BuffLength { get; set; } = 4096;

        public event ConnectionHandler Connection;
        public event ServerDataPacketInputHandler ServerDataPacketInput;
        public event ClientMessageHandler ClientMessage;
        public event DisconnectHandler Disconnect;

        /// <summary>
        /// Connects in the background and raises Connection with the outcome.
        /// </summary>
        public void BeginConnect(string host, int port)
        {
            tcp = new TcpClient();
            tcp.BeginConnect(host, port, result =>
            {
                bool connected = false;
                try
                {
                    tcp.EndConnect(result);
                    stream = tcp.GetStream();
                    connected = true;
                }
                catch (Exception e)
                {
                    if (ClientMessage != null)
                    {
                        ClientMessage(e.Message);
                    }
                }
                if (Connection != null)
                {
                    Connection(connected);
                }
            }, null);
        }

        /// <summary>
        /// Raises ServerDataPacketInput with each block received, on a thread of its own, then
        /// Disconnect when the connection ends.
        /// </summary>
        public void StartRead()
        {
            new Thread(() =>
            {
                var block = new byte[BuffLength];
                try
                {
                    int count;
                    while ((count = stream.Read(block, 0, block.Length)) > 0)
                    {
                        var data = new byte[count];
                        Array.Copy(block, data, count);
                        if (ServerDataPacketInput != null)
                        {
                            ServerDataPacketInput(data);
                        }
                    }
                }
                catch (Exception)
                {
                }
                if (Disconnect != null)
                {
                    Disconnect();
                }
            }) { IsBackground = true }.Start();
        }

        public void Send(byte[] data)
        {
            lock (sendLock)
            {
                stream.Write(data, 0, data.Length);
            }
        }

        public void Close()
        {
            tcp.Close();
        }
    }
}
