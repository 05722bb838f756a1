// Stand-in for the GameSparks and Steam clients' network transport: a TCP connection to the loopback services
// (stubs/Services) at the GAMESPARKS_URL setting ("HOST" or "HOST:PORT", default 127.0.0.1:47110), one JSON object a
// line each way; what arrives waits in a queue for the frame loop to take it.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameSparks.Core
{
    internal sealed class ServiceConnection
    {
        private const int DefaultPort = 47110;
        private readonly TcpClient _client;
        private readonly BlockingCollection<JObject> _received = new BlockingCollection<JObject>();
        private readonly object _writeGate = new object();

        private ServiceConnection(TcpClient client)
        {
            _client = client;
            var reader = new System.Threading.Thread(Read) { IsBackground = true };
            reader.Start();
        }

        /// <summary>The services' address: the GAMESPARKS_URL setting with the default port where it names none.</summary>
        internal static string ServerAddress
        {
            get
            {
                string url = Environment.GetEnvironmentVariable("GAMESPARKS_URL");
                if (string.IsNullOrWhiteSpace(url))
                {
                    url = "127.0.0.1";
                }
                int scheme = url.IndexOf("://", StringComparison.Ordinal);
                url = (scheme < 0 ? url : url.Substring(scheme + 3)).TrimEnd('/');
                return url.Contains(":") ? url : url + ":" + DefaultPort;
            }
        }

        /// <summary>Closed by either side: nothing more will arrive once the queue is empty.</summary>
        internal bool IsClosed => _received.IsAddingCompleted;

        /// <summary>A connection to the services at that address ("HOST:PORT"); null when none answers.</summary>
        internal static ServiceConnection Open(string address)
        {
            int colon = address.LastIndexOf(':');
            var client = new TcpClient { NoDelay = true };
            try
            {
                if (!client.ConnectAsync(address.Substring(0, colon), int.Parse(address.Substring(colon + 1))).Wait(2000))
                {
                    client.Dispose();
                    return null;
                }
            }
            catch (AggregateException)
            {
                client.Dispose();
                return null;
            }
            return new ServiceConnection(client);
        }

        internal void Send(JObject message)
        {
            byte[] line = Encoding.UTF8.GetBytes(message.ToString(Formatting.None) + "\n");
            lock (_writeGate)
            {
                try
                {
                    _client.GetStream().Write(line, 0, line.Length);
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    Close();
                }
            }
        }

        /// <summary>The next message that arrived, waiting for one at most that many milliseconds.</summary>
        internal bool TryReceive(out JObject message, int waitMilliseconds = 0) =>
            _received.TryTake(out message, Math.Max(0, waitMilliseconds));

        internal void Close()
        {
            _received.CompleteAdding();
            _client.Close();
        }

        private void Read()
        {
            try
            {
                var reader = new StreamReader(_client.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (JToken.Parse(line) is JObject message && !_received.IsAddingCompleted)
                    {
                        _received.Add(message);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException || e is JsonException || e is InvalidOperationException)
            {
            }
            if (!_received.IsAddingCompleted)
            {
                _received.CompleteAdding();
            }
        }
    }
}
