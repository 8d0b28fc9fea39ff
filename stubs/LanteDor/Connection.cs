// Stand-in for the LanteDor.Multiplayer client library: a TCP connection carrying one message a line (UTF-8).
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LanteDor.Multiplayer.Messages;

namespace LanteDor.Multiplayer
{
    public class Connection
    {
        TcpClient tcp;
        StreamWriter writer;
        volatile bool connected;

        /// <summary>Each line the server sends, raised on the connection's reading thread.</summary>
        public event Action<string> Received;

        /// <summary>Raised on the reading thread when the server closes the connection; not after Disconnect.</summary>
        public event Action Closed;

        public bool Connected { get { return connected; } }

        public void Connect(string host, int port)
        {
            tcp = new TcpClient();
            tcp.Connect(host, port);
            NetworkStream stream = tcp.GetStream();
            writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            connected = true;
            new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                        Received?.Invoke(line);
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
                bool dropped = connected;
                connected = false;
                if (dropped)
                    Closed?.Invoke();
            }) { IsBackground = true }.Start();
        }

        public void Send(IMessage message)
        {
            lock (writer)
                writer.WriteLine(message.MessageText);
        }

        public void Disconnect()
        {
            connected = false;
            tcp.Close();
        }
    }
}
