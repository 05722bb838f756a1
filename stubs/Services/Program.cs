// Stand-in for the servers that can't be had here: the GameSparks backend (with its realtime relay), Steam's lobby
// service and SendGrid's mail API, on this machine's loopback only. GAMESPARKS_URL's port (default 47110) serves the
// GameSparks, realtime and Steam clients (JSON lines over TCP), SENDGRID_HOST's port (default 47111) the mail API,
// which keeps each mail as a file in the folder mail under NTTR_DATA.
using System;
using System.IO;
using System.Threading;

namespace Services
{
    public static class Program
    {
        public const int DefaultPort = 47110;
        public const int DefaultMailPort = 47111;

        public static void Main(string[] args)
        {
            int port = PortOf(Environment.GetEnvironmentVariable("GAMESPARKS_URL"), DefaultPort);
            int mailPort = PortOf(Environment.GetEnvironmentVariable("SENDGRID_HOST"), DefaultMailPort);
            string data = Environment.GetEnvironmentVariable("NTTR_DATA");
            if (string.IsNullOrEmpty(data))
            {
                data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NoTimeToRelax");
            }
            string mailFolder = Path.Combine(data, "mail");

            var backend = new Backend(port);
            new LineServer(port, backend).Start();
            new MailApi(mailPort, mailFolder).Start();
            Console.WriteLine($"services: GameSparks, realtime and Steam on 127.0.0.1:{port}, mail API on http://127.0.0.1:{mailPort}/ (mail kept in {mailFolder})");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>The port of a setting such as "127.0.0.1", "127.0.0.1:47110" or "http://127.0.0.1:47111".</summary>
        private static int PortOf(string setting, int defaultPort)
        {
            if (string.IsNullOrEmpty(setting))
            {
                return defaultPort;
            }
            int scheme = setting.IndexOf("://", StringComparison.Ordinal);
            string rest = scheme < 0 ? setting : setting.Substring(scheme + 3);
            int colon = rest.LastIndexOf(':');
            return colon >= 0 && int.TryParse(rest.Substring(colon + 1).TrimEnd('/'), out int port) ? port : defaultPort;
        }
    }
}
