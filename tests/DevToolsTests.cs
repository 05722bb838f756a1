using System.Collections.Generic;
using System.IO;
using System.Linq;
using Debugs;
using Level;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The developer tools as the start reaches them: typed cheat codes, the recorder's inspector buttons
    /// through the console's call, the AiTester playing a brain.</summary>
    public class DevToolsTests
    {
        private static LevelManager Level => GameObject.FindGameObjectWithTag("Level").GetComponent<LevelManager>();

        /// <summary>A local game of the menu, without the CPU and its tutorials, passed its comic.</summary>
        private static void Play(int players, params string[] args)
        {
            Session.Start("Bootstrap", args);
            PlayerPrefs.SetInt("Tutorial", 0);
            Session.Do("click LocalGameButton", "click Players" + players);
            for (int i = 1; i <= players; i++)
            {
                Session.Do("click Avatar" + i);
            }
            Session.Do("click Short", "click No", "press Choose", "wait 3");
        }

        private static void Type(string code) => Session.Do(code.Select(c => "key " + c).ToArray());

        [Fact]
        public void TypedCheatsAddCashGiveTheBestPaidJobAndEndTheTurn()
        {
            Play(2, "--cheats");
            var first = Level.PlayerManager.CurrentPlayer;
            int funds = first.Wallet.Funds;

            Type("PFCASH");
            Assert.Equal(funds + 10000, first.Wallet.Funds);
            Type("IDDQD");
            Assert.Equal("k_job_startup_cto", first.CurrentJob.Name);
            Type("PFEND");
            Session.Do("wait 2");
            Assert.NotSame(first, Level.PlayerManager.CurrentPlayer);
        }

        [Fact]
        public void CheatsAreOffWithoutTheStartOption()
        {
            Play(1);
            var player = Level.PlayerManager.CurrentPlayer;
            int funds = player.Wallet.Funds;

            Type("PFCASH");

            Assert.Equal(funds, player.Wallet.Funds);
        }

        [Fact]
        public void ARecordedRoundIsSavedAsABrainTheCpuPlaysBack()
        {
            Play(1);
            var human = Level.PlayerManager.CurrentPlayer;
            Session.Do("call Level ToggleRecording", "click GovernmentOffice", "wait 2", "click ApplyJob_fastfood_cook", "click Exit",
                "click Bank", "wait 2", "click SeeBroker", "click Invest_gold", "click GoToBank", "click Exit", "click FastFood", "wait 2");
            for (int i = 0; i < 15 && Level.WeekManager.WeekCount == 1; i++)
            {
                Session.Do("click Work");
            }
            Session.Do("wait 4");
            int wealth = human.Wealth;
            Session.Do("call Level ToggleRecording");
            string path = Session.Do("call Level SaveRecording");
            var brain = Resources.Load<TextAsset>("Saved Brains/Short/" + Path.GetFileNameWithoutExtension(path));
            File.Delete(path);

            Session.Start("Bootstrap", "--ai-tester");
            Object.FindObjectOfType<AiTester>().Recordings = new List<TextAsset> { brain };
            Session.Do("call AiTester StartPlaybacks", "wait 1");

            var cpu = Level.PlayerManager.CurrentPlayer;
            Assert.False(cpu.IsHuman);
            Assert.Equal(2, Level.WeekManager.WeekCount);
            Assert.Equal("k_job_fastfood_cook", cpu.CurrentJob.Name);
            Assert.Equal(human.PlayerInvestments.HasInvestment(50), cpu.PlayerInvestments.HasInvestment(50));
            Assert.Equal(wealth, cpu.Wealth);
        }

        [Fact]
        public void TheAiTesterPlaysEveryShippedBrainToItsEndAsItWasRecorded()
        {
            var log = new List<string>();
            Session.Start("Bootstrap", "--ai-tester");
            Debug.Output = log.Add;
            Session.Do("call AiTester StartAllPlaybacks");
            string results = Path.Combine(Application.persistentDataPath, "Recording-Log.txt");
            for (int i = 0; i < 1000 && !File.Exists(results); i++)
            {
                EngineLoop.Run(10f);
            }

            Assert.Equal(new[] { "Brain-S-0 Finished!", "Brain-M-0 Finished!", "Brain-L-0 Finished!", "Brain-Marathon-0 Finished!" },
                File.ReadAllLines(results));
            Assert.DoesNotContain(log, line => line.Contains(" is wrong: ") || line.StartsWith("Exception"));
        }
    }
}
