// Stand-in for the GameSparks and Steam servers' transport: a TCP listener on the loopback whose clients send and
// receive one JSON object a line; each connection's lines go to the backend in the order they came.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace Services
{
    internal sealed class LineServer
    {
        private readonly TcpListener _listener;
        private readonly Backend _backend;

        public LineServer(int port, Backend backend)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _backend = backend;
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client = _listener.AcceptTcpClient();
                client.NoDelay = true;
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            var connection = new Connection(client);
            try
            {
                var reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (JsonNode.Parse(line) is JsonObject message)
                    {
                        _backend.Handle(connection, message);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is System.Text.Json.JsonException)
            {
            }
            finally
            {
                _backend.Closed(connection);
                client.Close();
            }
        }
    }

    /// <summary>One client's connection: what it signed in as, and its writes, one line each.</summary>
    internal sealed class Connection
    {
        private readonly TcpClient _client;
        private readonly object _writeGate = new object();

        public Connection(TcpClient client)
        {
            _client = client;
        }

        public Backend.User User { get; set; }

        public Backend.Seat Seat { get; set; }

        public string SteamId { get; set; }

        public void Send(JsonObject message)
        {
            byte[] line = Encoding.UTF8.GetBytes(message.ToJsonString() + "\n");
            lock (_writeGate)
            {
                try
                {
                    _client.GetStream().Write(line, 0, line.Length);
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                }
            }
        }
    }
}
