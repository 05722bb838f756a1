using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The card test objects the start's "--card-tester" puts in the game scene.</summary>
    public class CardTesterTests
    {
        [Fact]
        public void EveryCardIsDealtAndListedByItsArtUntilTheInitializerHidesThem()
        {
            Session.Start("Bootstrap", "--card-tester");
            PlayerPrefs.SetInt("Tutorial", 0);
            string screen = Session.Do("click LocalGameButton", "click Players1", "click Avatar1", "click Short", "click No",
                "press Choose", "show");

            Assert.Contains("k_card_stress_collapse_body", screen);
            Assert.Contains("k_card_appliance_gaming_night\n  card-67", screen.Replace("\r", ""));
            Assert.DoesNotContain("card-67", Session.Do("call Initializer ToggleActivity", "show"));
        }
    }
}
