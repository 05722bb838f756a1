using System.IO;
using System.Threading;
using Xunit;

namespace Tests
{
    public class FeedbackTests
    {
        private const string Feedback = "The bank closes too early on weekends";

        [Fact]
        public void FeedbackOfTwentyCharactersIsMailedAndShorterIsRefused()
        {
            LoopbackServices.Start();
            Session.Start();
            Session.Do("click FeedbackButton", "set FeedbackText Too short", "click SendButton");
            Assert.Contains("k_message_feedback_to_short", Session.Do("show"));

            Session.Do("wait 4", "set FeedbackText " + Feedback, "click SendButton");
            // the mail goes over the loopback in real time while the frame loop runs on the simulated clock
            for (int i = 0; i < 20 && !Session.Do("show").Contains("k_message_feedback_sent"); i++)
            {
                Thread.Sleep(100);
            }

            Assert.Contains("k_message_feedback_sent", Session.Do("show"));
            string mail = File.ReadAllText(Assert.Single(Directory.GetFiles(LoopbackServices.MailFolder)));
            Assert.Contains("To: Game Studio <feedback@studio.example>", mail);
            Assert.EndsWith("\n\n" + Feedback + "\n", mail);
        }

        [Fact]
        public void AnErrorFromTheMailServiceIsReportedAndTheTextKept()
        {
            LoopbackServices.Start();
            string host = System.Environment.GetEnvironmentVariable("SENDGRID_HOST");
            // the mail API answers 404 Not Found under any other path
            System.Environment.SetEnvironmentVariable("SENDGRID_HOST", host + "/nowhere");
            Session.Start();
            Session.Do("click FeedbackButton", "set FeedbackText " + Feedback, "click SendButton");
            System.Environment.SetEnvironmentVariable("SENDGRID_HOST", host);
            string screen = "";
            for (int i = 0; i < 20 && !(screen = Session.Do("show")).Contains("k_message_f"); i++)
            {
                Thread.Sleep(100);
            }

            Assert.Contains("k_message_failed_to_send_feedback", screen);
            Assert.Contains("FeedbackText=\"" + Feedback, screen);
        }
    }
}
