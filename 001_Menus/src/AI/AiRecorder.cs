/*
 * Captures a player's game as an AiGame that AiDirector can replay. While IsRecording is true,
 * RecordAction appends actions to a buffer. StartNewRound snapshots the player's stats at the
 * start of a week, and EndRound moves the week's cards and buffered actions into that round and
 * appends it to Rounds. SaveRecording serializes the rounds and the investment table to JSON,
 * passes the result through a Utils call, and writes Brain-tag-id.bytes under a folder for each
 * length.
 */
using System.Collections.Generic;
using System.IO;
using Level;
using Network;
using Players;
using Sirenix.OdinInspector;
using Types;
using Types.Comparers;
using UnityEngine;
using Random = UnityEngine.Random;

namespace AI {
	public class AiRecorder : MonoBehaviour {
		
		/// <summary>
		/// Switched by AiRecordingInterface and cleared by AiDirector.PlayRecording.
		/// </summary>
		[HideInInspector]
		public bool IsRecording;

		public static AiRecorder Instance;

		private LevelManager _levelManager;
		
		[TableList]
		public List<AiRound> Rounds;
		[TableList]
		public List<AiAction> Actions;

		public AiRound CurrentRound;
		
		public TextAsset ToConvert;

		private void Awake() {
			Actions = new List<AiAction>();
			Instance = this;
			_levelManager = GetComponent<LevelManager>();
		}

		public void RecordAction(ActionType type, int value) {
			if (IsRecording) {
				Actions.Add(new AiAction(type, value));
			}
		}
		
		/// <summary>
		/// Folder names and tags per length match the ones AiDirector.LoadRecordingAndPlay builds;
		/// unlisted lengths fall back to Long. CreateDirectory does nothing if the folder already
		/// exists.
		/// </summary>
		public string SaveRecording() {
			DifficultyType gameLength = _levelManager.Game.Difficulty;

			string folderPath = Resources.Root + "/Saved Brains/";
			string lengthTag;
			
			switch (gameLength) {
				case DifficultyType.Short: {
					folderPath += "Short/";
					lengthTag = "S";
					break;
				}
				case DifficultyType.Medium: {
					folderPath += "Medium/";
					lengthTag = "M";
					break;
				}
				case DifficultyType.Long: {
					folderPath += "Long/";
					lengthTag = "L";
					break;
				}
				case DifficultyType.Marathon: {
					folderPath += "Marathon/";
					lengthTag = "Marathon";
					break;
				}
				default: {
					folderPath += "Long/";
					lengthTag = "L";
					break;
				}
			}
			
			Directory.CreateDirectory(folderPath);
			int nextAvailableId = FindNextAvailableId(folderPath);
			
			// Happens only when ids 0 to 999 are all taken; the id is then drawn from 9999 upward.
			if (nextAvailableId == -1) {
				Debug.LogWarning("Unable to save recording with proper name, reverting to large number");
				nextAvailableId = Random.Range(9999, int.MaxValue);
			}

			AiGame aiGame = new AiGame();
			aiGame.Id = nextAvailableId;
			aiGame.GameLength = (int) _levelManager.Game.Difficulty;
			aiGame.Rounds = Rounds;
			aiGame.InvestmentKeys = new List<int>();
			aiGame.InvestmentValues = new List<int>();

			// The dictionary is flattened into two parallel lists because JsonUtility does not
			// serialize dictionaries.
			foreach (KeyValuePair<int, int> kvp in _levelManager.InvestmentManager.InvestmentSource) {
				aiGame.InvestmentKeys.Add(kvp.Key);
				aiGame.InvestmentValues.Add(kvp.Value);
			}
			
			string aiGameString = JsonUtility.ToJson(aiGame);
			aiGameString = Utils.Wolfenstein3D.Blazkowicz(aiGameString);
			
			string fileName = "Brain-" + lengthTag + "-" + aiGame.Id + ".bytes";
			folderPath += fileName;
			File.WriteAllText(folderPath, aiGameString);

			Debug.Log("Recording done: " + folderPath);
			return folderPath;
		}

		/// <summary>
		/// Needs a CurrentRound from StartNewRound. SetRoundActions copies the buffer, so clearing
		/// Actions afterwards leaves the stored round intact. Nulling CurrentRound makes
		/// AiRecordingInterface open a fresh round the next time recording starts.
		/// </summary>
		public void EndRound() {
			foreach (Network.NetworkData.PlayerWeekData.CardData card in _levelManager.PlayerManager.CurrentPlayer.WeekendStack) {
				CurrentRound.WeekActivities.Add(card);
			}
			
			CurrentRound.SetRoundActions(Actions);
			Actions.Clear();

			Rounds.Add(CurrentRound);
			CurrentRound = null;
		}

		/// <summary>
		/// EducationScore is computed here rather than in the AiRound constructor, using the
		/// victory condition for the current difficulty.
		/// </summary>
		public void StartNewRound(int weekCount) {
			CurrentRound = new AiRound(_levelManager.PlayerManager.CurrentPlayer, weekCount);

			Game.Difficulty.Condition cond = _levelManager.Difficulty.GetVictoryCondition(_levelManager.Game.Difficulty);
			int edu = _levelManager.Difficulty.GetEducationProgressForPlayer(_levelManager.PlayerManager.CurrentPlayer, cond.Type);
			
			CurrentRound.EducationScore = edu;
		}

		public void SetInflationForCurrentRound(float inflation) {
			CurrentRound.Inflation = inflation;
		}

		/// <summary>
		/// Inspector button: writes ToConvert's text, passed through the same Utils call, to
		/// persistentDataPath as name-Converted.txt.
		/// </summary>
		[Button]
		public void ConvertWithWolfenstein() {
			string ogText = ToConvert.text;
			string converted = Utils.Wolfenstein3D.Blazkowicz(ogText);
			File.WriteAllText(Application.persistentDataPath + "/" + ToConvert.name + "-Converted.txt", converted);
		}

		/// <summary>
		/// Returns the lowest unused id from 0 to 999, or -1 if all are taken. An empty folder
		/// gives 0. Files Brain-S-0, Brain-S-1 and Brain-S-3 reduce to 0, 1 and 3, so the result is
		/// 2. Names that do not parse are logged and ignored.
		/// </summary>
		[Button()]
		private int FindNextAvailableId(string path) {
			string[] allFollowingNumbers = Directory.GetFiles(path, "*.bytes");
			
			if (allFollowingNumbers.Length == 0) {
				return 0;
			}
			
			HashSet<int> ids = new HashSet<int>();
			
			for (int i = 0; i < allFollowingNumbers.Length; i++) {
				string[] pathParts = allFollowingNumbers[i].Split('/');
				allFollowingNumbers[i] = pathParts[pathParts.Length - 1]; // only get the name (no folder)
				allFollowingNumbers[i] = allFollowingNumbers[i]
					.Replace("Brain-", "")
					.Replace(".bytes", "")
					.Replace("S-", "")
					.Replace("M-", "")
					.Replace("L-", "")
					.Replace("Marathon-", "");
				
				if (int.TryParse(allFollowingNumbers[i], out int outVal)) {
					ids.Add(outVal);
				}
				else {
					Debug.Log(allFollowingNumbers[i] + " oddly not a number please fix names");
				}
			}
			
			for (int i = 0; i < 1000; i++) {
				if (!ids.Contains(i)) {
					return i;
				}
			}

			return -1;
		}
	}
	
}
