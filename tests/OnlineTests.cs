using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Game;
using Level;
using Types;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils.Console;
using Xunit;

namespace Tests
{
    public class OnlineTests
    {
        private static GameManager Game => GameObject.FindGameObjectWithTag("Game").GetComponent<GameManager>();

        /// <summary>Commands to the player of this process, once what the other player sent has arrived.</summary>
        private static string Here(params string[] commands)
        {
            Thread.Sleep(GameProcess.Delivery);
            return Session.Do(commands);
        }

        /// <summary>A step of the player of this process; then the other's game runs on a moment and shows its screen.</summary>
        private static string Play(GameProcess other, params string[] commands)
        {
            Here(commands);
            return other.Do("wait 1", "show");
        }

        /// <summary>The cash on the players' widgets, the current player's first.</summary>
        private static string[] Cash(string screen) => screen.Split('\n').Where(line => line.StartsWith("  $ ")).ToArray();

        [Fact]
        public void TwoPlayersMeetInTheLobbyPlayAWeekTogetherAndTheOtherGoesOnOfflineWhenTheHostQuits()
        {
            LoopbackServices.Start();
            Environment.SetEnvironmentVariable("STEAM_USER", "Alice");
            using var bob = new GameProcess("Bob");
            Session.Start();
            Here("click OnlineGameButton", "wait 1", "click HostButton", "click CreateButton", "wait 1");

            Assert.Contains("Alice\n  1/2", bob.Do("click OnlineGameButton", "wait 1", "click BrowseButton", "wait 1", "show"));
            bob.Do("click Button", "wait 1");
            Here("wait 1", "click Avatar2", "wait 1");
            Assert.Contains("Bob\n  2\nbuttons: FeedbackButton, LeaveButton, Avatar1, Avatar3, Avatar4", bob.Do("click Avatar1", "wait 1", "show"));
            Assert.Contains("Bob\n  2\nbuttons: FeedbackButton, StartButton, InviteButton, LeaveButton, Avatar2, Avatar3", Here("wait 1", "show"));

            Here("click StartButton", "wait 6");
            bob.Do("wait 1");
            Here("wait 1");
            Environment.SetEnvironmentVariable("STEAM_USER", null);

            Assert.Equal("Main - 2D", SceneManager.GetActiveScene().name);
            Assert.Equal(new[] { "Alice:Avatar2", "Bob:Avatar1" }, Game.PlayerShepherd.GetPlayers().Select(p => p.Name + ":" + p.AvatarType));

            // Past the comic in both games, the host plays first: her move, shift and purchase show in his game
            Here("press Choose", "wait 1");
            bob.Do("press Choose", "wait 1");
            Here("wait 3");
            bob.Do("wait 3");
            var level = GameObject.FindGameObjectWithTag("Level").GetComponent<LevelManager>();
            var alice = level.PlayerManager.CurrentPlayer;
            Assert.Contains("k_message_government_sell_nrent_open", Play(bob, "click GovernmentOffice", "wait 2"));
            Play(bob, "click ApplyJob_fastfood_cook");
            Play(bob, "click Exit");
            Play(bob, "click FastFood", "wait 2");
            Play(bob, "click Work");
            string screen = Play(bob, "click BuyItem_burger_meal");
            Assert.Contains("k_message_restaurant_buy", screen);
            Assert.Contains($"$ {alice.Wallet.Funds}\n", screen);

            // Her time runs out, then his: both players' data is synced and week 2 starts in both games
            alice.TimePiece.SpendTime(alice.TimePiece.TimeLeft - 20);
            Play(bob, "click Work", "wait 2");
            bob.Do("wait 2", "click CheapHousing", "wait 2");
            // His turn: her game's widget names him, the tween from her longer name done
            Assert.Contains("  Bob\n", Here("wait 1", "show"));
            bob.Do(Enumerable.Repeat("click Relax", 10).Append("wait 2").ToArray());
            Assert.Contains("k_ui_week 2", Play(bob, "wait 5"));
            Assert.Equal(2, level.WeekManager.WeekCount);
            for (int i = 0; i < 10 && level.InputOverlord.GetGameMode() == InputGameMode.Weekend; i++)
            {
                Play(bob, "press Choose");
            }
            Assert.Equal(Cash(Here("show")), Cash(bob.Do("show")));

            // He waits and sends an emoji: it shows in her game
            bob.Do("click Happy");
            Assert.Contains("k_message_player_emoji_positive", Here("wait 1", "show"));

            // She quits to the main menu: he is told, and his game goes on alone, offline, into week 3
            Here("click InGameMenuButton", "click ExitToMainMenu", "click Yes");
            screen = bob.Do("wait 1", "show");
            Assert.Contains("k_mp_host_left", screen);
            Assert.Contains("k_ui_week 3", screen);
            Assert.Single(Cash(screen));
        }

        [Fact]
        public void TheHostLeavingTheLobbySendsThePlayerBackToHostOrJoin()
        {
            LoopbackServices.Start();
            using var host = new GameProcess("Carol");
            host.Do("click OnlineGameButton", "wait 1", "click HostButton", "click CreateButton", "wait 1");
            Session.Start();
            Here("click OnlineGameButton", "wait 1");
            // A second copy of the online prefab, made in a frame, drops itself and leaves the connected one as it was
            IEnumerator Copy()
            {
                yield return null;
                UnityEngine.Object.Instantiate(Game.GamesparksPrefab, Game.transform);
            }
            Game.StartCoroutine(Copy());
            Here("wait 1", "click BrowseButton", "wait 1", "click Button", "wait 1");
            // The match is found again while in the lobby: the lobby still shows both
            GameSparks.Api.Messages.MatchFoundMessage.Listener(Network.NetworkManager.Instance.SessionInfo);
            Assert.Contains("Carol\n  1\n", Here("wait 1", "show"));

            host.Do("click LeaveButton", "wait 1");
            string screen = Here("wait 1", "show");

            Assert.Contains("k_mp_host_left", screen);
            Assert.Contains("buttons: FeedbackButton, HostButton, BrowseButton, BackButton", screen);
        }

        [Fact]
        public void AnInviteJoinsTheHostsLobbyWithNoWordOfAnotherPlayersPendingMatch()
        {
            LoopbackServices.Start();
            using var host = new GameProcess("Dave");
            using var browser = new GameProcess("Erin");
            using var guest = new GameProcess("Fred");
            guest.Do("show");
            // Her pending match (a browser's) comes before his in the service's list
            browser.Do("click OnlineGameButton", "wait 1", "click BrowseButton", "wait 1");
            host.Do("click OnlineGameButton", "wait 1", "click HostButton", "click CreateButton", "wait 1");

            host.Do("click InviteButton");
            // Two looks, so that a message shown meanwhile is still on one of them
            string screen = guest.Do("wait 1", "show") + guest.Do("wait 1", "show");

            Assert.Contains("Dave\n  1\n", screen);
            Assert.DoesNotContain("k_mp_game_is_full", screen);
        }
    }

    /// <summary>The loopback services (stubs/Services), built and started once for the test run, on ports of their own.</summary>
    internal static class LoopbackServices
    {
        private static Process _process;

        public static string MailFolder { get; private set; }

        public static void Start([CallerFilePath] string thisFile = "")
        {
            if (_process != null)
            {
                return;
            }
            string root = Path.GetDirectoryName(Path.GetDirectoryName(thisFile));
            string artifacts = Path.Combine(Path.GetTempPath(), "nttr-tests", "services-build");
            var build = Process.Start("dotnet", $"build \"{Path.Combine(root, "stubs", "Services", "Services.csproj")}\" --artifacts-path \"{artifacts}\" -v q -nologo");
            build.WaitForExit();
            Assert.Equal(0, build.ExitCode);

            string data = Path.Combine(Path.GetTempPath(), "nttr-tests", Guid.NewGuid().ToString("N"));
            MailFolder = Path.Combine(data, "mail");
            int port = FreePort(), mailPort;
            while ((mailPort = FreePort()) == port)
            {
            }
            Environment.SetEnvironmentVariable("GAMESPARKS_URL", "127.0.0.1:" + port);
            Environment.SetEnvironmentVariable("SENDGRID_HOST", "http://127.0.0.1:" + mailPort);
            var info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(artifacts, "bin", "Services", "debug", "Services.dll")}\"")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            info.Environment["NTTR_DATA"] = data;
            _process = Process.Start(info);
            Assert.StartsWith("services:", _process.StandardOutput.ReadLine());
            AppDomain.CurrentDomain.ProcessExit += (sender, args) => _process.Kill();
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>Another player: the game's start in a process of its own, signed in to Steam as that user.</summary>
    internal sealed class GameProcess : IDisposable
    {
        /// <summary>Real time for what the other player sent to cross the loopback: their frames run on their own clock.</summary>
        public const int Delivery = 200;

        private readonly Process _process;

        public GameProcess(string steamUser)
        {
            var info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Start.dll")}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            info.Environment["STEAM_USER"] = steamUser;
            info.Environment["NTTR_DATA"] = Path.Combine(Path.GetTempPath(), "nttr-tests", Guid.NewGuid().ToString("N"));
            _process = Process.Start(info);
        }

        /// <summary>Runs console commands as a player types them; returns what the console printed.</summary>
        public string Do(params string[] commands)
        {
            Thread.Sleep(GameProcess.Delivery);
            foreach (string command in commands.Append("sync"))
            {
                _process.StandardInput.WriteLine(command);
            }
            var output = new StringBuilder();
            string line;
            while ((line = _process.StandardOutput.ReadLine()) != null && !line.StartsWith("commands:"))
            {
                output.Append(line).Append('\n');
            }
            return output.ToString();
        }

        public void Dispose()
        {
            _process.StandardInput.WriteLine("quit");
            if (!_process.WaitForExit(10000))
            {
                _process.Kill();
            }
        }
    }
}
