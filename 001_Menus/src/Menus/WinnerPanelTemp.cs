/*
 * Fills a per-player score table at game end and picks the winner. Start registers the static
 * Instance and hides the table rows. SetStatsForPlayers shows the rows and caps wealth, health and
 * happiness at the difficulty's victory targets. It adds the education score and writes each value
 * into the row of the same index. It returns the player with the highest total, and each list must
 * hold at least as many entries as there are players.
 */
using System.Collections.Generic;
using Level;
using Players;
using Types.Comparers;
using UnityEngine;
using UnityEngine.UI;

namespace Menus
{
  public class WinnerPanelTemp : MonoBehaviour
  {
    // Singleton
    public static WinnerPanelTemp Instance;

    // Public Fields
    public List<GameObject> PlayerTexts;
    public List<GameObject> Things;
    public List<Text> Wealths;
    public List<Text> Healths;
    public List<Text> Happies;
    public List<Text> Educats;
    public List<Text> Totals;
    public LevelManager LevelManager;
    public WinnerPanel WinnerPanel;

    private void Start()
    {
      // Set in Start, so Instance is not this panel until Start has run.
      Instance = this;
      foreach (var thing in Things)
      {
        thing.SetActive(false);
      }
      foreach (var thing in PlayerTexts)
      {
        thing.SetActive(false);
      }
    }

    public Player SetStatsForPlayers(List<Player> players)
    {
      // The winner == null test makes the first player win even with a total of 0; the strict >
      // keeps the earlier player on ties, so totals 40, 55, 55 pick the second.
      var highestCross = 0;
      Player winner = null;
      foreach (var thing in Things)
      {
        thing.SetActive(true);
      }
      for (var i = 0; i < players.Count; i++)
      {
        PlayerTexts[i].SetActive(true);
        var player = players[i];
        var condition = LevelManager.Difficulty.GetVictoryCondition(LevelManager.Game.Difficulty);

        // Capped at the target: a target of 100 and a wealth of 150 scores 100.
        var wealth = Mathf.Min(condition.Wealth, player.Wealth);
        var health = Mathf.Min(condition.Health, player.Health.Score);
        var happy = Mathf.Min(condition.Happiness, player.Happiness.Score);
        var edu = LevelManager.Difficulty.GetEducationScoreForPlayer(player, LevelManager.Game.Difficulty);

        var cross = wealth + health + happy + edu;
        if (cross > highestCross || winner == null)
        {
          highestCross = cross;
          winner = player;
        }

        Wealths[i].text = wealth.ToString();
        Healths[i].text = health.ToString();
        Happies[i].text = happy.ToString();
        Educats[i].text = edu.ToString();
        Totals[i].text = cross.ToString();
      }
      // Null when the list is empty.
      return winner;
    }

  }
}
