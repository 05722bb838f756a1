/*
 * Connects the realtime multiplayer session to the running game. Incoming packets from
 * GameSparksRTUnity are split by opcode: values above 1000 drive the lobby (player list, avatars,
 * countdown, match start). Lower values are in-game actions, which either run at once or wait in a
 * NetworkActionQueue while earlier actions are still pending; many handlers call FinishedAction
 * when done, which runs the next queued packet. The host records which peers have synced each week
 * in a SyncTable and starts the next week once all are synced and it is waiting at the end of the
 * week. Two coroutines send a heartbeat every second and mark players whose last heartbeat is more
 * than three seconds old.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Buildings;
using Educations;
using Game;
using GameSparks.Api;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using GameSparks.RT;
using Investments;
using Jobs;
using Level;
using Network.Menus;
using Network.NetworkData;
using Players;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;
using Random = UnityEngine.Random;
using Console = Utils.Console;

namespace Network
{
	/// <summary>
	/// MonoBehaviour that needs a GameSparksRTUnity component on the same GameObject.
	/// NetworkManager and LevelManager are assigned from outside. LevelManager stays null while
	/// only the menus are loaded, and the disconnect handler and the heartbeat checker test for
	/// that.
	/// </summary>
	public class RealtimeNetworkManager : MonoBehaviour
	{
		/// <summary>
		/// Seconds. The same value is the end-of-week wait, the interval of the heartbeat check and
		/// the age after which a heartbeat counts as stale. With heartbeats sent every second, a
		/// peer is flagged after roughly three missed beats.
		/// </summary>
		private const float CheckForHeartBeatTick = 3;

		public NetworkManager NetworkManager;
		private GameSparksRTUnity _gameSparksRtUnity;
		private bool _isRtSession;
		/// <summary>
		/// Starts at 1 because the local side counts itself as ready. Each PlayerDataSentOut or
		/// Response packet adds one, and CheckMatchReadiness resets it to 1 after the match starts.
		/// </summary>
		private int _readyPlayerCount = 1;
		/// <summary>
		/// Number of players in the match. The host sets it in SendPlayerData, clients set it from
		/// the PlayerDataSentOut list, and RemovePlayer lowers it.
		/// </summary>
		private int _playerCount;
		/// <summary>
		/// Holds in-game packets that arrive while earlier ones are still queued, so they are
		/// handled in the order they were received.
		/// </summary>
		private readonly NetworkActionQueue _actionQueue = new NetworkActionQueue();
		/// <summary>
		/// Set by WaitingForEndOfWeekSync and cleared by StartNewWeekOnline. The sync handlers
		/// start the new week only while both this flag and _isSyncedForNextWeek are true.
		/// </summary>
		private bool _isWaitingAtEndOfWeek;
		/// <summary>
		/// Host-side cache of SyncTable.IsSynced(), refreshed after each sync record.
		/// </summary>
		private bool _isSyncedForNextWeek;
		/// <summary>
		/// Created once in Awake and reused by each end-of-week wait.
		/// </summary>
		private WaitForSeconds _endOfWeekDelay;

		/// <summary>
		/// -1 means no host value has arrived yet. HostIsReady sets it, and CloseRtSession sets it
		/// back to -1.
		/// </summary>
		public float Inflation = -1;

		/// <summary>
		/// Not assigned in this class. SyncPlayer compares it with player peer ids and uses it to
		/// find the local player.
		/// </summary>
		public int MyPeerId = -1;
		/// <summary>
		/// The host creates this in IsReady once every player is ready. PlayerHasSyncedPlayer,
		/// SyncPlayer, the disconnect handler and the end-of-week coroutine use it only on the host
		/// path.
		/// </summary>
		public SyncTable SyncTable;

		public bool ReadyForGame = false;

		/// <summary>
		/// Investment values received from the host, keyed 50 to 55. Null until HostIsReady runs
		/// and again after CloseRtSession.
		/// </summary>
		public Dictionary<int, int> Investments = null;
		/// <summary>
		/// Maps peer id to the Time.time of that peer's last SyncPlayerConnection packet.
		/// CheckHeartBeats reads it to find silent peers.
		/// </summary>
		private Dictionary<int, float> _playerHeartBeatLastTimes = new Dictionary<int, float>();
		/// <summary>
		/// Only the setter is public, so other code assigns the level but only this class reads it.
		/// </summary>
		public LevelManager LevelManager {private get; set; }
		
		
		/// <summary>
		/// Handles are kept so OnSessionReady can stop the old coroutines before starting new ones,
		/// and CloseRtSession can stop them.
		/// </summary>
		private Coroutine _heartBeatRoutine;
		private Coroutine _checkHeartBeats;

		public bool IsRealtime => _isRtSession;

		private void Awake()
		{
			// GetComponent returns null if the component is missing, and every send or connect
			// call below then fails.
			_gameSparksRtUnity = GetComponent<GameSparksRTUnity>();
			_endOfWeekDelay = new WaitForSeconds(CheckForHeartBeatTick);
		}

		/// <summary>
		/// Receives every packet from the session. Menu packets are handled directly. Game packets
		/// go through the action queue so their order is kept.
		/// </summary>
		private void OnPacketReceived(RTPacket packet)
		{
			// A strict comparison: opcode 1001 takes the lobby path, while 1000 and below go to
			// the game path.
			if (packet.OpCode > 1000) // Menu opcodes
			{
				switch ((Types.OpCodesMenu)packet.OpCode)
				{
					case Types.OpCodesMenu.Invalid:
						break;
					case Types.OpCodesMenu.Request:
						break;
					case Types.OpCodesMenu.PlayerDataSentOut:
						string json = packet.Data.GetString(RtDataIndex.GameReady) ?? string.Empty;
						NetworkPlayerContainer container = JsonUtility.FromJson<NetworkPlayerContainer>(json);

						List<NetworkPlayer> networkPlayers = container.NetworkPlayers;
						NetworkManager.MenuSystem.LobbyMenu.GameStarting(networkPlayers);

						NetworkManager.MenuSystem.Game.CreateOnlinePlayers(networkPlayers);
						// A client that receives the player list records the player count, sends
						// Response to announce it is ready, counts itself, and then checks whether
						// everyone is ready.
						_playerCount = networkPlayers.Count;
						SendData(Types.OpCodesMenu.Response);
						_readyPlayerCount++;
						CheckMatchReadiness();

						Console.PC.l("Game Ready from PeerId: " + packet.Sender);
						break;
					case Types.OpCodesMenu.Response:
						// The host counts each Response. With 4 players it starts at 1, and three
						// responses bring it to 4, which is at least _playerCount, so
						// CheckMatchReadiness loads the game scene.
						_readyPlayerCount++;
						NetworkManager.MenuSystem.LobbyMenu.SetPlayerReadiness(packet.Sender, true);
						Console.PC.l("Im Ready from PeerId: " + packet.Sender);
						CheckMatchReadiness();
						break;
					case Types.OpCodesMenu.AvatarChange:
						// The IsHost field here marks a packet sent by the host with a final
						// assignment. It does not say whether the receiver is the host. If the
						// field is missing, it counts as 0, which means a request.
						bool isInitialAssignments = (packet.Data.GetInt(RtDataIndex.IsHost) ?? 0) == 1;
						int avatarType = packet.Data.GetInt(RtDataIndex.AvatarIndex) ?? 4;
						// A final assignment from the host is applied directly. Otherwise only the
						// host handles the packet, as a request from the sender that it must
						// approve or refuse. Other clients ignore it.
						if (isInitialAssignments)
						{
							int playerPeerId = packet.Data.GetInt(RtDataIndex.PeerId) ?? -1;
							bool allowed = (packet.Data.GetInt(RtDataIndex.Allow) ?? 0) == 1;//This is used when letting the client choose as otherwise it can't trust the data on its own.
							Console.PC.l("Update Player: " + playerPeerId + " - Avatar: " + (Types.AvatarType)avatarType);
							NetworkManager.MenuSystem.LobbyMenu.UpdateAvatarForPlayer(playerPeerId, (Types.AvatarType)avatarType);
						}
						else if(NetworkManager.IsHost)
						{
							Console.PC.l("Player Request Avatar: " + packet.Sender + " - Avatar: " + (Types.AvatarType)avatarType);
							NetworkManager.MenuSystem.LobbyMenu.PlayerRequestedAvatarSelection(packet.Sender, (Types.AvatarType)avatarType);
						}
						break;
					case Types.OpCodesMenu.AvatarInfo:
						string avatarJson = packet.Data.GetString(RtDataIndex.AvatarInfo) ?? string.Empty;
						AvatarInfoContainer avatarContainer = JsonUtility.FromJson<AvatarInfoContainer>(avatarJson);

						List<AvatarInfo> avatarInfo = avatarContainer.AvatarInfo;
						NetworkManager.MenuSystem.LobbyMenu.UpdateAvatarStateOnEnter(avatarInfo);

						break;
					
					// Used to update the countdown timer in the matchmaking lobby
					case Types.OpCodesMenu.PlayerUpdateMatchmakingCountdown:
						// -1 is passed on to the lobby when the countdown field is missing.
						int currentCount = packet.Data.GetInt(RtDataIndex.Countdown) ?? -1;
						NetworkManager.MenuSystem.LobbyMenu.UpdateCountdown(currentCount);
						break;
					case Types.OpCodesMenu.StartGameFinal:
						Game.MessageQueue.Instance.AddMessage("k_mp_host_started_game");
						break;
					default:
						// An opcode above 1000 with no case throws, so each new menu opcode needs
						// a case here.
						throw new ArgumentOutOfRangeException();
				}
			}
			else
			{
				// Just incase the action queue is still waiting
				if (_actionQueue.HasActions())
				{
					_actionQueue.Add(packet);
				}
				else
				{
					PerformNetworkAction(packet);
				}
			}
		}

		/// <summary>
		/// Maps an in-game opcode to its handler. The handlers for moving, buying, working,
		/// studying, enrolling, banking, renting, relaxing and applying for a job do not call
		/// FinishedAction in this class, while most of the others do.
		/// </summary>
		private void PerformNetworkAction(RTPacket packet)
		{
			Types.OpCode opCode = (Types.OpCode)packet.OpCode;
			switch (opCode)
			{
				case Types.OpCode.Invalid:
					break;
				case Types.OpCode.ApplyForJob:
					ApplyForJob(packet);
					break;
				case Types.OpCode.MoveToBuilding:
					MoveToBuilding(packet);
					break;
				case Types.OpCode.BuyItem:
					BuyItem(packet);
					break;
				case Types.OpCode.Enroll:
					Enroll(packet);
					break;
				case Types.OpCode.PerformWork:
					PerformWork(packet);
					break;
				case Types.OpCode.BankDeposit:
					BankDeposit(packet);
					break;
				case Types.OpCode.BankWithdraw:
					BankWithdraw(packet);
					break;
				case Types.OpCode.ApplyForLoan:
					ApplyForLoan(packet);
					break;
				case Types.OpCode.PayLoan:
					PayLoan(packet);
					break;
				case Types.OpCode.Invest:
					Investing(packet);
					break;
				case Types.OpCode.Relax:
					Relax(packet);
					break;
				case Types.OpCode.PayRent:
					PayRent(packet);
					break;
				case Types.OpCode.CloseBuilding:
					CloseBuilding(packet);
					break;
				case Types.OpCode.OpenBuilding:
					OpenBuilding(packet);
					break;
				case Types.OpCode.ChangeTab:
					ChangeTab(packet);
					break;
				case Types.OpCode.OpenedEnrollmentWindow:
					OpenedEnrollmentWindow(packet);
					break;
				case Types.OpCode.Study:
					Study(packet);
					break;
				case Types.OpCode.RentApartment:
					RentApartment(packet);
					break;
				case Types.OpCode.FinishedTurn:
					// The turn moves to the next player before the queue is drained, so queued
					// packets see the new current player.
					LevelManager.PlayerManager.SetNextPlayer();
					FinishedAction();
					break;
				case Types.OpCode.PlayerIsReady:
					IsReady(packet);
					break;
				case Types.OpCode.HostIsReady:
					HostIsReady(packet);
					break;
				case Types.OpCode.HostStartGame:
					LevelManager.LoadingScreenHider.Hide();
					FinishedAction();
					break;
				case Types.OpCode.PlayerHasSynced:
					PlayerHasSyncedPlayer(packet);
					FinishedAction();
					break;
				//Used in multiplayer to sync all clients into the same week.
				case Types.OpCode.StartRound: 

					SyncCanvas.Instance.Hide();
					LevelManager.WeekManager.StartNewWeek();

					FinishedAction();
					break;
				case Types.OpCode.ShowNextCard:
					LevelManager.ActivityManager.ShowNextCard();
					FinishedAction();
					break;
				case Types.OpCode.PlayerBegunControlling:
					LevelManager.PlayerManager.ShowInformationWindow();
					FinishedAction();
					break;
				case Types.OpCode.PlayerLeftControlling:
					LevelManager.PlayerManager.HideInformationWindow();
					FinishedAction();
					break;
				case Types.OpCode.Sync:
					// The next queued packet is handled before this packet's player data is
					// applied.
					FinishedAction();
					SyncPlayer(packet);
					break;
				case Types.OpCode.HighlightBuilding:
					HighlightBuilding(packet);
					break;
				case Types.OpCode.InvestmentSelected:
					InvestmentSelected(packet);
					break;
				case Types.OpCode.JobSelected:
					JobSelected(packet);
					break;
				case Types.OpCode.UseEmoji:
					int emojiType = packet.Data.GetInt(DataIndex.Type) ?? -1;
					int emojiId = packet.Data.GetInt(DataIndex.Number) ?? -1;
					// Both fields default to -1 when missing, so the emoji is shown only if both
					// arrived.
					if (emojiType != -1 && emojiId != -1)
					{
						// Emojis from unknown senders are ignored, and so are all emojis when the
						// local setting turns them off.
						if (LevelManager.Game.PlayerShepherd.HasPlayerWithPeerId(packet.Sender) && Settings.CurrentSettings.Instance.EnabledOnlineEmojis)
						{
							Player player = LevelManager.Game.PlayerShepherd.GetPlayerByPeerId(packet.Sender);
							EmojiCanvas.Instance.TriggerTalk(player, (Types.EmojiType)emojiType, emojiId);
						}
					}
					else
					{
						Debug.LogError("Emoji info missing!?");
					}
					break;
				case Types.OpCode.SyncPlayerConnection:
					// Heartbeats also arrive while only the lobby is loaded, when LevelManager is
					// null. In that case nothing is recorded.
					if (LevelManager != null && LevelManager.Game.PlayerShepherd.HasPlayerWithPeerId(packet.Sender))
					{
						Player player = LevelManager.Game.PlayerShepherd.GetPlayerByPeerId(packet.Sender);
						LevelManager.PlayerManager.PlayerWidgetConnectionGood(player);
						
						// Refreshing the timestamp keeps CheckHeartBeats from flagging this peer.
						_playerHeartBeatLastTimes[packet.Sender] = Time.time;
					}
					break;
				//When a player connects late and they manage to get passet the connecting stage, they request sync data from all players.
				case Types.OpCode.ReAskForSyncData:
					// Only the local player's data is sent. The loop stops at the first player
					// with IsMe.
					foreach (var player in LevelManager.Game.PlayerShepherd.GetPlayers())
					{
						if (player.IsMe)
						{
							LevelManager.EventManager.PlayerSendSyncData(player);
							break;
						}
					}
					break;
				default:
					// A game opcode with no case throws.
					throw new ArgumentOutOfRangeException();
			}
		}
		
		/// <summary>
		/// Lowering _playerCount also lowers the threshold used by CheckMatchReadiness and
		/// CheckWeekReadiness.
		/// </summary>
		void RemovePlayer(string playerId)
		{
			LevelManager.PlayerManager.RemovePlayer(playerId);
			_playerCount--;
		}

		private void HighlightBuilding(RTPacket packet)
		{
			// Falls back to building type 9 when the field is missing.
			Types.BuildingType buildingType = (Types.BuildingType)(packet.Data.GetInt(DataIndex.TargetBuilding) ?? 9);
			LevelManager.BuildingManager.HighlightBuilding(LevelManager.BuildingManager.GetBuilding(buildingType));
			FinishedAction();
		}

		private void InvestmentSelected(RTPacket packet)
		{
			int id = packet.Data.GetInt(DataIndex.ItemId) ?? 0;
			// The cast assumes the menu registered for InvestmentStore is a Buildings.Investments.
			Buildings.Investments investmentMenu = (Buildings.Investments)LevelManager.BuildingManager.GetBuildingMenu(Types.BuildingType.InvestmentStore);
			investmentMenu.OnInvestmentSelect(id);
			FinishedAction();
		}
		
		private void JobSelected(RTPacket packet)
		{
			int id = packet.Data.GetInt(DataIndex.JobId) ?? 0;
			Job job = LevelManager.JobManager.GetJob(id);
			GovernmentBuilding govBuilding = (GovernmentBuilding)LevelManager.BuildingManager.GetBuildingMenu(Types.BuildingType.GovernmentOffice);
			// The job button is selected only when this machine's input is in RealPlayerControl
			// mode. The queue is drained in every case.
			if (LevelManager.InputOverlord.GetMenuMode() == Types.InputMenuMode.RealPlayerControl)
			{
				govBuilding.GetJobButtonById(job.Id).Button.Select();
			}
			FinishedAction();
		}

		/// <summary>
		/// Runs at most one queued packet per call. The queue empties through a chain: the handler
		/// that runs calls FinishedAction again. For example, with [A, B] queued, this runs A, A's
		/// handler calls FinishedAction, and that runs B.
		/// </summary>
		public void FinishedAction()
		{
			if (_actionQueue.HasActions())
			{
				PerformNetworkAction(_actionQueue.GetNext());
			}
		}

		/// <summary>
		/// Only the host acts on this. The sender reports that it has applied TargetPlayer's data.
		/// The host records the pair in SyncTable and starts the new week once everything is synced
		/// and it is already waiting at the end of the week.
		/// </summary>
		private void PlayerHasSyncedPlayer(RTPacket packet)
		{
			if (NetworkManager.IsHost)
			{
				int playerPeerId = packet.Data.GetInt(DataIndex.TargetPlayer) ?? -1;
				var sender = packet.Sender;
				SyncTable.OnSync(sender, playerPeerId);

				_isSyncedForNextWeek = SyncTable.IsSynced();
				if (_isSyncedForNextWeek && _isWaitingAtEndOfWeek)
				{
					StartNewWeekOnline();
				}
			}
		}

		/// <summary>
		/// Clears both flags and the table before broadcasting, so sync records from the finished
		/// week cannot count toward the next one. The host sends StartRound to the others first,
		/// then starts its own week.
		/// </summary>
		public void StartNewWeekOnline()
		{
			_isSyncedForNextWeek = false;
			_isWaitingAtEndOfWeek = false;
			SyncTable.Clear();
			SyncCanvas.Instance.Hide();
			
			SendData(Types.OpCode.StartRound);
			LevelManager.WeekManager.StartNewWeek();
		}

		/// <summary>
		/// Applies one player's end-of-week snapshot to the local copy of that player. Only the
		/// host's snapshot carries inflation and crime duration.
		/// </summary>
		private void SyncPlayer(RTPacket packet)
		{
			string playerData = packet.Data.GetString(DataIndex.PlayerInfo) ?? string.Empty;
			PlayerWeekData data = JsonUtility.FromJson<PlayerWeekData>(playerData);
			Player player = LevelManager.Game.PlayerShepherd.GetPlayer(data.Id);
			if (player.IsHost)
			{
				Console.PC.l("Host Information Synced");

				float inflationForNextWeek = packet.Data.GetFloat(DataIndex.InflationValue) ?? -1;
				InflationState.InflationNextWeek = inflationForNextWeek;

				int crimeDuration = packet.Data.GetInt(DataIndex.CrimeDuration) ?? -1;
				// Crime is set only for a positive duration. A missing field gives -1, which skips
				// it.
				if (crimeDuration > 0)
				{
					LevelManager.CrimeManager.SetCrimeOnline(crimeDuration);
				}
			}

			// Runs before the fields below are overwritten, so the values from the snapshot are
			// the ones that remain.
			LevelManager.WeekManager.UpdatePlayerForNextRound(player);

			player.Wallet.SetFunds(data.Cash);
			player.Health.SetScore(data.Health);
			player.Happiness.SetScore(data.Happiness);
			player.LoanDept = data.LoanDept;
			player.BankDeposit = data.BankDeposit;
			player.Stress.Level = data.Stress;
			player.Rent.SetDueRent(data.RentDue);
			player.Rent.SetOwedRent(data.RentOwed);

			// Degrees are rebuilt from two parallel lists, where DegreeIds[i] pairs with
			// DegreeValues[i]. For example, a value of 4 against a MaxLevel of 4 gives a finished
			// degree, while 3 leaves it in progress.
			player.Educations.Clear();
			for (int i = 0; i < data.DegreeIds.Count; i++)
			{
				int educationType = data.DegreeIds[i];
				int educationValue = data.DegreeValues[i];

				Types.EducationType type = (Types.EducationType)educationType;
				Education education = LevelManager.EducationManager.GetEducationForType(type);
				
				Degree degree = new Degree(education);
				degree.Progress = educationValue;
				
				if (educationValue >= education.MaxLevel)
				{
					degree.Finished = true;
				}
				
				player.Educations.Add(degree);
			}

			player.CurrentJob = LevelManager.JobManager.GetJob(data.CurrentJob);

			// Linear search by id. The clothes stay unchanged if no item matches.
			foreach (Items.ClothesItem clothesItem in LevelManager.ItemManager.ClothesItems)
			{
				if (clothesItem.Id == data.CurrentClothes)
				{
					player.Clothes.ChangeClothes(clothesItem);
					break;
				}
			}

			// Investments are only added, never removed. A new one starts at the current week,
			// with the item's price and the standard return time.
			data.Investments.ForEach(id =>
			{
				if(!player.PlayerInvestments.HasInvestment(id))
				{
					Items.InvestmentItem item = LevelManager.InvestmentManager.GetInvestmentById(id);
					Investment inv = new Investment(id, LevelManager.WeekManager.WeekCount, item.Price, InvestmentManager.InvestmentReturnTime);
					player.PlayerInvestments.Add(inv);
				}
			});

			player.CurrentApartment = LevelManager.BuildingManager.GetApartment((Types.BuildingType)data.CurrentApartment);

			for (int i = 0; i < data.JobXpId.Count; i++)
			{
				int building = data.JobXpId[i];
				int xp = data.JobXpValue[i];

				player.BuildingExperience.SetXp((Types.BuildingType)building, xp);
			}

			player.JobExperience.SetXp(data.WorkXpValue);

			// Food is only topped up, never reduced. With 3 stored locally and 5 in the snapshot,
			// 2 are added.
			if (player.FoodStorage.GetFoodCount() < data.Food)
			{
				int count = data.Food - player.FoodStorage.GetFoodCount();
				player.FoodStorage.AddMany(count ,-1, LevelManager.WeekManager.WeekCount, 0);
			}

			// Appliances are likewise only added when missing.
			data.Appliances.ForEach(id =>
			{
				if(!player.Appliances.HasAppliance(id))
				{
					player.Appliances.Add(LevelManager.ItemManager.GetApartmentItem(id));
				}
			});

			// Sales, unavailable jobs and the weekend cards are replaced as a whole, not merged.
			player.Sales = data.SaleIds.ToHashSet();
			player.UnavailableJobIds = data.UnavailableJobIds.ToHashSet();
			
			player.WeekendStack.Clear();
			player.WeekendStack.AddRange(data.CardDataList);

			// The host records that it has synced this player itself. A client instead reports
			// target and origin peer ids to the host in a PlayerHasSynced packet.
			if (NetworkManager.IsHost)
			{
				SyncTable.OnSync(MyPeerId, player.PeerId);

				_isSyncedForNextWeek = SyncTable.IsSynced();
				if (_isSyncedForNextWeek && _isWaitingAtEndOfWeek)
				{
					StartNewWeekOnline();
				}
			}
			else
			{
				Player myPlayer = LevelManager.Game.PlayerShepherd.GetPlayerByPeerId(MyPeerId);
				RTData responseData = RTData.Get();
				responseData.SetInt(DataIndex.TargetPlayer, player.PeerId);
				responseData.SetInt(DataIndex.OriginPlayer, myPlayer.PeerId);

				SendData(Types.OpCode.PlayerHasSynced, responseData);
			}
		}

		/// <summary>
		/// The banking, buying and activity handlers below follow one pattern. The Success field
		/// carries a GameEventType (0 when missing), and isActive is true only for Delivery. The
		/// action is applied only if the matching building menu is open on this machine, and is
		/// ignored otherwise.
		/// </summary>
		private void Investing(RTPacket packet)
		{
			Types.GameEventType gEvent = (Types.GameEventType)(packet.Data.GetInt(DataIndex.Success) ?? 0);
			bool isActive = gEvent == Types.GameEventType.Delivery;
			int price = packet.Data.GetInt(DataIndex.Cash) ?? 0;
			int investedId = packet.Data.GetInt(DataIndex.ItemId) ?? -1;
			Building openedInvestmentBanknMenu = LevelManager.BuildingManager.CurrentOpenBuildingMenu;

			if (openedInvestmentBanknMenu != null && openedInvestmentBanknMenu.Type == Types.BuildingType.InvestmentStore)
			{
				Items.InvestmentItem item = LevelManager.ItemManager.GetInvestmentItem(investedId);
				((Buildings.Investments) openedInvestmentBanknMenu).BuyingInvestmentOnline(item, price, isActive, gEvent);
			}
		}
		private void PayLoan(RTPacket packet)
		{
			Types.GameEventType gEvent = (Types.GameEventType)(packet.Data.GetInt(DataIndex.Success) ?? 0);
			bool isActive = gEvent == Types.GameEventType.Delivery;
			int price = packet.Data.GetInt(DataIndex.Cash) ?? 0;
			// Falls back to 5 minutes when the time field is missing.
			int minutes = packet.Data.GetInt(DataIndex.TimeCost) ?? 5;
			Building openedBanknMenu = LevelManager.BuildingManager.CurrentOpenBuildingMenu;

			if (openedBanknMenu != null && openedBanknMenu.Type == Types.BuildingType.Bank)
			{
				((Bank) openedBanknMenu).PayLoanOnline(price, minutes, isActive, gEvent);
			}
		}
		private void ApplyForLoan(RTPacket packet)
		{
			Types.GameEventType gEvent = (Types.GameEventType)(packet.Data.GetInt(DataIndex.Success) ?? 0);
			bool isActive = gEvent == Types.GameEventType.Delivery;
			int price = packet.Data.GetInt(DataIndex.Cash) ?? 0;
			int interest = packet.Data.GetInt(DataIndex.Interest) ?? 0;
			int minutes = packet.Data.GetInt(DataIndex.TimeCost) ?? 5;
			Building openedBanknMenu = LevelManager.BuildingManager.CurrentOpenBuildingMenu;

			if (openedBanknMenu != null && openedBanknMenu.Type == Types.BuildingType.Bank)
			{
				((Bank) openedBanknMenu).GetLoanOnline(price, interest, minutes, isActive, gEvent);
			}
		}
		
		private void BankDeposit(RTPacket packet)
		{
			Types.GameEventType gEvent = (Types.GameEventType)(packet.Data.GetInt(DataIndex.Success) ?? 0);
			bool isActive = gEvent == Types.GameEventType.Delivery;
			int price = packet.Data.GetInt(DataIndex.Cash) ?? 0;
			int minutes = packet.Data.GetInt(DataIndex.TimeCost) ?? 5;
			Building openedBanknMenu = LevelManager.BuildingManager.CurrentOpenBuildingMenu;

			if (openedBanknMenu != null && openedBanknMenu.Type == Types.BuildingType.Bank)
			{
				((Bank) openedBanknMenu).DepositOnline(price, minutes, isActive, gEvent);
			}
		}
		private void BankWithdraw(RTPacket packet)
		{
			Types.GameEventType gEvent = (Types.GameEventType)(packet.Data.GetInt(DataIndex.Success) ?? 0);
			bool isActive = gEvent == Types.GameEventType.Delivery;
			int price = packet.Data.GetInt(DataIndex.Cash) ?? 0;
			int minutes = packet.Data.GetInt(DataIndex.TimeCost) ?? 5;
			Building openedBanknMenu = LevelManager.BuildingManager.CurrentOpenBuildingMenu;

			if (openedBanknMenu != null && openedBanknMenu.Type == Types.BuildingType.Bank)
			{
				((Bank) openedBanknMenu).WithdrawOnline(price, minutes, isActive, gEvent);
			}
		}

		private void PayRent(RTPacket packet)
		{
			Types.GameEventType gEvent = (Types.GameEventType)(packet.Data.GetInt(DataIndex.Success) ?? 0);
			bool isActive = gEvent == Types.GameEventType.Delivery;
			int price = packet.Data.GetInt(DataIndex.Cash) ?? 0;
			int minutes = packet.Data.GetInt(DataIndex.TimeCost) ?? 5;

			Building building = LevelManager.BuildingManager.CurrentOpenBuildingMenu;

			if (building != null && building.Type == Types.BuildingType.Bank)
			{
				((Bank) building).PayRentOnline(price, minutes, isActive, gEvent);
			}
		}

		private void RentApartment(RTPacket packet)
		{
			Types.GameEventType gEvent = (Types.GameEventType)(packet.Data.GetInt(DataIndex.Success) ?? 0);
			// Falls back to building type 10 when the target field is missing.
			Types.BuildingType apartmentType = (Types.BuildingType)(packet.Data.GetInt(DataIndex.TargetBuilding) ?? 10);
			Console.PC.l("Player renting apartment: " + apartmentType);
			bool isActive = gEvent == Types.GameEventType.Delivery;
			int price = packet.Data.GetInt(DataIndex.Cash) ?? 0;
			int minutes = packet.Data.GetInt(DataIndex.TimeCost) ?? 25;

			Building building = LevelManager.BuildingManager.CurrentOpenBuildingMenu;

			// The open menu must be the apartment type named in the packet, not just any
			// apartment.
			if (building != null && building.Type == apartmentType)
			{
				((RentableApartment) building).RentOnline(apartmentType, price, minutes, isActive, gEvent);
			}
		}
		
		private void Study(RTPacket packet)
		{
			Types.EducationType educationType = (Types.EducationType) (packet.Data.GetInt(DataIndex.Education) ?? 2);
			Types.GameEventType gEvent = (Types.GameEventType)(packet.Data.GetInt(DataIndex.Success) ?? 0);
			bool isActive = gEvent == Types.GameEventType.Delivery;
			int minutes = packet.Data.GetInt(DataIndex.TimeCost) ?? 25;
			int lessonAmount = packet.Data.GetInt(DataIndex.EducationLevel) ?? 1;
			Building buildingWithOpenMenu = LevelManager.BuildingManager.CurrentOpenBuildingMenu;

			if (buildingWithOpenMenu != null && buildingWithOpenMenu.Type == Types.BuildingType.University)
			{
				((Uni) buildingWithOpenMenu).EducateOnline(educationType, minutes, isActive, gEvent);
			}
		}
		
		/// <summary>
		/// If Cancelled is 1, the enrollment menu is hidden. Otherwise the packet describes an
		/// enrollment to apply, with education type 2 and 25 minutes used when those fields are
		/// missing.
		/// </summary>
		private void Enroll(RTPacket packet)
		{
			bool isCancel = (packet.Data.GetInt(DataIndex.Cancelled) ?? 0) == 1;
			Building buildingWithOpenMenu = LevelManager.BuildingManager.CurrentOpenBuildingMenu;
			if (isCancel)
			{
				if (buildingWithOpenMenu != null)
				{
					((Uni) buildingWithOpenMenu).HideEnrollmentMenu();
				}
			}
			else
			{
				Types.EducationType educationType = (Types.EducationType) (packet.Data.GetInt(DataIndex.Education) ?? 2);
				Types.GameEventType gEvent = (Types.GameEventType)(packet.Data.GetInt(DataIndex.Success) ?? 0);
				bool isActive = gEvent == Types.GameEventType.Delivery;
				int price = packet.Data.GetInt(DataIndex.Cash) ?? 0;
				int minutes = packet.Data.GetInt(DataIndex.TimeCost) ?? 25;

				if (buildingWithOpenMenu != null)
				{
					Education education = LevelManager.EducationManager.GetEducationForType(educationType);
					((Uni) buildingWithOpenMenu).EnrollOnline(education, price, minutes, isActive, gEvent);
				}
			}
		}
		
		private void OpenedEnrollmentWindow(RTPacket packet)
		{
			Types.EducationType educationType = (Types.EducationType)(packet.Data.GetInt(DataIndex.Education) ?? 2);
			int cost = packet.Data.GetInt(DataIndex.Cash) ?? 0;
			
			Building buildingWithOpenMenu = LevelManager.BuildingManager.CurrentOpenBuildingMenu;
			if (buildingWithOpenMenu != null)
			{
				((Uni) buildingWithOpenMenu).ShowEnrollmentMenuOnline(educationType, cost);
			}
		}
		
		private void Relax(RTPacket packet)
		{
			Types.GameEventType gEvent = (Types.GameEventType)(packet.Data.GetInt(DataIndex.Success) ?? 0);
			bool isActive = gEvent == Types.GameEventType.Delivery; //im sorry
			int minutes = packet.Data.GetInt(DataIndex.TimeCost) ?? 25;
			Building openedApartmentMenu = LevelManager.BuildingManager.CurrentOpenBuildingMenu;

			if (openedApartmentMenu != null)
			{
				((PlayerHousing) openedApartmentMenu).RelaxOnline(isActive, minutes, gEvent);
			}
		}

		/// <summary>
		/// Work is applied only when the open building matches the target type, which defaults to
		/// 3.
		/// </summary>
		private void PerformWork(RTPacket packet)
		{
			Types.GameEventType gEvent = (Types.GameEventType)(packet.Data.GetInt(DataIndex.Success) ?? 0);
			Types.BuildingType buildingType = (Types.BuildingType)(packet.Data.GetInt(DataIndex.TargetBuilding) ?? 3);
			bool isActive = gEvent == Types.GameEventType.Delivery;
			int price = packet.Data.GetInt(DataIndex.Cash) ?? 0;
			int minutes = packet.Data.GetInt(DataIndex.TimeCost) ?? 20;

			Building openedBuilding = LevelManager.BuildingManager.CurrentOpenBuildingMenu;
			if (openedBuilding != null && openedBuilding.Type == buildingType)
			{
				((WorkBuilding) openedBuilding).WorkOnline(price, minutes, isActive, gEvent);
			}
		}

		/// <summary>
		/// Bank and InvestmentStore form a pair: a packet naming one switches the open menu to the
		/// other. Any other building changes to the tab index in the packet. The queue is drained
		/// only when the open building matches.
		/// </summary>
		private void ChangeTab(RTPacket packet)
		{
			Types.BuildingType buildingType = (Types.BuildingType)(packet.Data.GetInt(DataIndex.TargetBuilding) ?? 3);
			Building openedBuilding = LevelManager.BuildingManager.CurrentOpenBuildingMenu;
			if (openedBuilding != null && openedBuilding.Type == buildingType)
			{
				if (buildingType == Types.BuildingType.Bank)
				{
					openedBuilding.SwitchBuildingOnline(Types.BuildingType.InvestmentStore);
				} 
				else if (buildingType == Types.BuildingType.InvestmentStore)
				{
					openedBuilding.SwitchBuildingOnline(Types.BuildingType.Bank);
				}
				else
				{
					int selectedTab = packet.Data.GetInt(DataIndex.Index) ?? 0;
					((WorkBuildingTabs) openedBuilding).OnTabClicked(selectedTab);
				}
				FinishedAction();
			}
		}
		
		/// <summary>
		/// Routes a purchase to the menu for the packet's building type, but only if that
		/// building's menu is open. Building types not listed below are ignored.
		/// </summary>
		private void BuyItem(RTPacket packet)
		{
			Types.GameEventType gEvent = (Types.GameEventType)(packet.Data.GetInt(DataIndex.Success) ?? 0);
			bool isActive = gEvent == Types.GameEventType.Delivery;
			int minutes = packet.Data.GetInt(DataIndex.TimeCost) ?? 10;
			int itemId = packet.Data.GetInt(DataIndex.ItemId) ?? -1;
			int price = packet.Data.GetInt(DataIndex.Cash) ?? 0;
			Types.BuildingType buildingType = (Types.BuildingType)(packet.Data.GetInt(DataIndex.TargetBuilding) ?? 3);
			Building shopWithOpenMenu = LevelManager.BuildingManager.CurrentOpenBuildingMenu;
			if(shopWithOpenMenu != null && shopWithOpenMenu.Type == buildingType)
			{
				if (buildingType == Types.BuildingType.FastFood)
				{
					int happiness = packet.Data.GetInt(DataIndex.HappinessEffect) ?? 0;
					int health = packet.Data.GetInt(DataIndex.HealthEffect) ?? 0;
					Items.FoodItem item = LevelManager.ItemManager.GetFoodItem(itemId);
					LevelManager.BuildingManager.FastFoodMenu.BuyingItemOnline(item, minutes, price, happiness, health, isActive, gEvent);
				} 
				else if (buildingType == Types.BuildingType.FitnessMembership)
				{
					int happiness = packet.Data.GetInt(DataIndex.HappinessEffect) ?? 0;
					int health = packet.Data.GetInt(DataIndex.HealthEffect) ?? 0;
					Items.GymItem item = LevelManager.ItemManager.GetGymItem(itemId);
					LevelManager.BuildingManager.GymMenu.GymActionOnline(item, minutes, price, happiness, health, isActive, gEvent);
				} 
				else if (buildingType == Types.BuildingType.Supermarket)
				{
					Items.Item item;
					// At the supermarket, the lottery ticket id is looked up as a market item, and
					// every other id is looked up as refrigerator food.
					if (itemId == Market.LotteryTicketId)
					{
						item = LevelManager.ItemManager.GetMarketItem(itemId);
					}
					else
					{
						item = LevelManager.ItemManager.GetRefrigeratorFoodItem(itemId);
					}
					
					LevelManager.BuildingManager.MarketMenu.MarketActionOnline(item, minutes, price, isActive, gEvent);
				} 
				else if (buildingType == Types.BuildingType.Culture)
				{
					int happiness = packet.Data.GetInt(DataIndex.HappinessEffect) ?? 0;
					int health = packet.Data.GetInt(DataIndex.HealthEffect) ?? 0;
					Items.CultureItem item = LevelManager.ItemManager.GetCultureItem(itemId);
					LevelManager.BuildingManager.CultureMenu.BuyingCultureOnline(item, minutes, price, happiness, health, isActive, gEvent);
				}
				else if (buildingType == Types.BuildingType.ClothingStore)
				{
					// At the clothing store, ids 61 to 64 are clothes and every other id is
					// furniture. For example, 62 gives clothes and 65 gives furniture.
					if (itemId > 60 && itemId < 65)
					{
						Items.ClothesItem item = LevelManager.ItemManager.GetClothesItem(itemId);
						LevelManager.BuildingManager.ClothingMenu.BuyingClothesOnline(item, minutes, price, isActive, gEvent);
					}
					else
					{
						int happiness = packet.Data.GetInt(DataIndex.HappinessEffect) ?? 0;
						int health = packet.Data.GetInt(DataIndex.HealthEffect) ?? 0;
						Items.ApartmentItem item = LevelManager.ItemManager.GetFurnitureItem(itemId);
						LevelManager.BuildingManager.ClothingMenu.BuyingApplianceOnline(item, price, happiness, health, minutes, isActive, gEvent);
					}
				} 
				else if (buildingType == Types.BuildingType.ApplianceStore)
				{
					int happiness = packet.Data.GetInt(DataIndex.HappinessEffect) ?? 0;
					int health = packet.Data.GetInt(DataIndex.HealthEffect) ?? 0;
					Items.ApartmentItem item = LevelManager.ItemManager.GetApartmentItem(itemId);
					LevelManager.BuildingManager.ApplianceStoreMenu.ApplianceActionOnline(item, price, happiness, health, minutes, isActive, gEvent);
				}
			}
		}
		
		private void ApplyForJob(RTPacket packet)
		{
			int gEventInt = packet.Data.GetInt(DataIndex.Success) ?? 0;
			// Here isActive is true when the raw Success value is 0. The raw value is also cast to
			// GameEventType for the menu.
			bool isActive = gEventInt == 0; //im sorry
			int minutes = packet.Data.GetInt(DataIndex.TimeCost) ?? 20;
			int jobId = packet.Data.GetInt(DataIndex.JobId) ?? 0;
			Job job = LevelManager.JobManager.GetJob(jobId);
			Building buildingWithOpenMenu = LevelManager.BuildingManager.CurrentOpenBuildingMenu;
			if(buildingWithOpenMenu != null && buildingWithOpenMenu.Type == Types.BuildingType.GovernmentOffice)
			{
				LevelManager.BuildingManager.GovernmentMenu.AppliedForJobOnline(job, minutes, isActive, (Types.GameEventType)gEventInt);
			}
		}

		/// <summary>
		/// The building is closed only if it is the one open here, but the queue is drained either
		/// way.
		/// </summary>
		private void CloseBuilding(RTPacket packet)
		{
			Types.BuildingType buildingType = (Types.BuildingType)(packet.Data.GetInt(DataIndex.TargetBuilding) ?? 0);
			Building building = LevelManager.BuildingManager.CurrentOpenBuildingMenu;
			if (building != null && building.Type == buildingType)
			{
				LevelManager.BuildingManager.ExitCurrentBuilding();
			}
			FinishedAction();
		}

		/// <summary>
		/// Opens the menu when none is open, and otherwise switches the open menu to the requested
		/// building.
		/// </summary>
		private void OpenBuilding(RTPacket packet)
		{
			Types.BuildingType buildingType = (Types.BuildingType)(packet.Data.GetInt(DataIndex.TargetBuilding) ?? 0);
			Building currentlyOpenBuilding = LevelManager.BuildingManager.CurrentOpenBuildingMenu;
			if (currentlyOpenBuilding == null)
			{
				LevelManager.BuildingManager.ShowBuildingMenu(buildingType);
			}
			else
			{
				currentlyOpenBuilding.SwitchBuilding(buildingType);
			}
			FinishedAction();
		}

		/// <summary>
		/// Animates the sender's player. Building type 7 and 10 minutes are used when the fields
		/// are missing.
		/// </summary>
		private void MoveToBuilding(RTPacket packet)
		{
			Player playerToMove = LevelManager.Game.PlayerShepherd.GetPlayerByPeerId(packet.Sender);
			Types.BuildingType buildingTypeTo = (Types.BuildingType)(packet.Data.GetInt(DataIndex.TargetBuilding) ?? 7);
			Types.BuildingType buildingTypeFrom = (Types.BuildingType)(packet.Data.GetInt(DataIndex.OriginBuilding) ?? 7);
			int minutesTo = packet.Data.GetInt(DataIndex.TimeCost) ?? 10;
			LevelManager.PlayerManager.AnimateToBuildingOnline(playerToMove, buildingTypeFrom, buildingTypeTo, minutesTo);
		}

		/// <summary>
		/// Marks the sender ready. Once every player is ready, the host broadcasts HostStartGame,
		/// creates the week SyncTable and hides its own loading screen.
		/// </summary>
		private void IsReady(RTPacket packet)
		{
			LevelManager.PlayerManager.MarkPlayerReady(packet.Sender);
			if (NetworkManager.IsHost && LevelManager.PlayerManager.CheckIfReadyForMultiplayerGame())
			{
				List<Player> players = LevelManager.Game.PlayerShepherd.GetPlayers();
				
				SendData(Types.OpCode.HostStartGame);
				
				SyncTable = new SyncTable(players);
				
				// Every heartbeat time is set to now, so no one is flagged as disconnected before
				// their first heartbeat arrives.
				_playerHeartBeatLastTimes.Clear();
				for (int i = 0; i < players.Count; i++)
				{
					_playerHeartBeatLastTimes[players[i].PeerId] = Time.time;
				}
				

				//Start the game for the Host
				LevelManager.LoadingScreenHider.Hide();
			}
			FinishedAction();
		}

		/// <summary>
		/// A client receiving the host's starting data. Inflation defaults to 1.0. Each investment
		/// key is read from the same index SendHostGameIsReady writes: 50 from 16, 51 from 17, 52
		/// from 15, 53 from 13, 54 from 14 and 55 from 18. Changing one side means changing the
		/// other.
		/// </summary>
		private void HostIsReady(RTPacket packet)
		{
			Inflation = packet.Data.GetFloat(DataIndex.InflationValue) ?? 1.0f;
			Investments = new Dictionary<int, int>(6);
			Investments.Add(50, packet.Data.GetInt(16) ?? -1);
			Investments.Add(51, packet.Data.GetInt(17) ?? -1);
			Investments.Add(52, packet.Data.GetInt(15) ?? -1);
			Investments.Add(53, packet.Data.GetInt(13) ?? -1);
			Investments.Add(54, packet.Data.GetInt(14) ?? -1);
			Investments.Add(55, packet.Data.GetInt(18) ?? -1);

			// The data is always stored, but it is applied and PlayerIsReady is sent only if this
			// machine is already ReadyForGame.
			if (ReadyForGame)
			{
				NetworkManager.SetInitialGameData(Inflation, Investments);

				SendGameIsReady();
			}
			FinishedAction();
		}

		/// <summary>
		/// Once the ready count reaches the player count, this sets difficulty from the game
		/// length, closes the matchmaking match, loads the game scene and resets the count to 1 for
		/// the next use.
		/// </summary>
		void CheckMatchReadiness()
		{
			if (_readyPlayerCount >= _playerCount)
			{
				NetworkManager._gameManager.Difficulty = (Types.DifficultyType)NetworkManager.GameLength;

				NetworkManager.CloseCurrentMatch();
				SceneManager.LoadScene("Main - 2D");

				_readyPlayerCount = 1; //we reset the player count for the game that startet...
			}
		}


		/// <summary>
		/// Uses the same threshold as CheckMatchReadiness but broadcasts StartRound instead of
		/// loading a scene.
		/// </summary>
		private void CheckWeekReadiness()
		{

			if (_readyPlayerCount >= _playerCount)
			{
				Console.PC.l("Host Sending Ready TO begin client round");
				SendData(Types.OpCode.StartRound);

				_readyPlayerCount = 1;
			}
		}

		/// <summary>
		/// Needs NetworkManager.SessionInfo from a found match. Its port, host and token are
		/// wrapped in a FindMatchResponse. The callbacks are registered before Connect, so no
		/// session event is missed.
		/// </summary>
		public void StartRtSession()
		{
			_isRtSession = true;

			MatchFoundMessage matchFound = NetworkManager.SessionInfo;
			// A missing port becomes -1.
			FindMatchResponse matchInfo = new FindMatchResponse(new GSRequestData()
				.AddNumber("port", matchFound.Port ?? -1)
				.AddString("host", matchFound.Host)
				.AddString("accessToken", matchFound.AccessToken)
			);

			_gameSparksRtUnity.Configure(matchInfo,
				OnPlayerConnectedToSession,
				OnPlayerDisconnectedSession,
				OnSessionReady,
				OnPacketReceived); 

			_gameSparksRtUnity.Connect();
		}

		public void CloseRtSession()
		{
			// Does nothing unless a session is active. Otherwise it clears the host's starting
			// data, disconnects and stops both heartbeat coroutines.
			if (_isRtSession)
			{
				_isRtSession = false;
				Inflation = -1;
				Investments = null;
				_gameSparksRtUnity.Disconnect();
				
				if(_heartBeatRoutine != null)
					StopCoroutine(_heartBeatRoutine);
				
				if(_checkHeartBeats != null)
					StopCoroutine(_checkHeartBeats);
			}

		}

		// Packets
		public void SendPlayerData(List<NetworkPlayer> players)
		{
			// Host side. Each player's Order becomes their list position, the counters are reset
			// with the host counted as ready, and the list is broadcast as JSON.
			_playerCount = players.Count;
			_readyPlayerCount = 1; //the host is ready... always... 
			for (int i = 0; i < players.Count; i++)
			{
				players[i].Order = i;
			}
			
			var container = new NetworkPlayerContainer(players);
			
			string playerData = JsonUtility.ToJson(container);

			RTData data = RTData.Get();
			
			data.SetString(RtDataIndex.GameReady, playerData);
			
			SendData(Types.OpCodesMenu.PlayerDataSentOut, data);
		}

		/// <summary>
		/// Sends the avatar list as JSON only to the given peers.
		/// </summary>
		public void SendPlayerAvatarData(List<AvatarInfo> avatarInfo, int[] targetPeerIds)
		{
			var container = new AvatarInfoContainer() {AvatarInfo = avatarInfo};
			string data = JsonUtility.ToJson(container);

			RTData rtData = RTData.Get();
			
			rtData.SetString(RtDataIndex.AvatarInfo, data);
			
			SendData(Types.OpCodesMenu.AvatarInfo, rtData, targetPeerIds);
		}

		#region Callbacks

		/// <summary>
		/// Callback that fires when a new user connects to the session
		/// </summary>
		/// <param name="peerId">ID of the peer that connected</param>
		private void OnPlayerConnectedToSession(int peerId)
		{
			Console.PC.l("Connected PeerId " + peerId);
			
			// Passes the new peer to the lobby menu.
			NetworkManager.MenuSystem.LobbyMenu.OnRtPlayerConnected(peerId);
		}

		/// <summary>
		/// Callback that fires when a user disconnects from the session
		/// </summary>
		/// <param name="peerId">ID of the peer that disconnected</param>
		private void OnPlayerDisconnectedSession(int peerId)
		{
			Console.PC.l("Disconnected PeerId " + peerId);

			// In the lobby there is no level, so nothing below applies.
			if (LevelManager == null)
			{
				return;
			}

			// The peer is dropped from heartbeat tracking and, on the host, from the sync table,
			// so the peer no longer counts toward the week sync.
			if (_playerHeartBeatLastTimes.ContainsKey(peerId))
			{
				_playerHeartBeatLastTimes.Remove(peerId);
			}

			if (NetworkManager.IsHost)
			{
				SyncTable.Remove(peerId);
			}

			Player player = LevelManager.Game.PlayerShepherd.GetPlayerByPeerId(peerId);
			//host is leaving, kick us back to main menu...
			if (player.IsHost || player == LevelManager.PlayerManager.CurrentPlayer)
			{
				if (LevelManager.BuildingManager.CurrentOpenBuildingMenu)
				{
					LevelManager.BuildingManager.CurrentOpenBuildingMenu.Exit();
				} else if (LevelManager.PlayerManager.InformationWindow.gameObject.activeSelf)
				{
					LevelManager.PlayerManager.HideInformationWindow();
				}

				// When the host leaves, every other player is removed, online mode is turned off
				// and the session is closed.
				if (player.IsHost)
				{
					MessageQueue.Instance.AddMessage("k_mp_host_left");

					//We can't get back into the game again so kick us out...
					//Remove Players in order to despawn them
					List<Player> players = LevelManager.Game.PlayerShepherd.GetPlayers();
					for (int i = 0; i < players.Count; i++)
					{
						if (players[i].IsMe == false)
						{
							RemovePlayer(players[i].Id);
						}
					}
						
					GameManager.IsOnline = false;
						
					CloseRtSession();
				}
				else if(player == LevelManager.PlayerManager.CurrentPlayer)
				{
					MessageQueue.Instance.AddMessage("k_mp_player_left");
					RemovePlayer(player.Id);
				}
					
			}
			else
			{
				// Any other leaving player is simply removed, with a message.
				MessageQueue.Instance.AddMessage("k_mp_player_left");
				RemovePlayer(player.Id);
			}
		}

		/// <summary>
		/// Stores whether the session is ready. When it is, this notifies the lobby and restarts
		/// both coroutines, stopping any earlier ones first so only one of each runs.
		/// </summary>
		private void OnSessionReady(bool isReady)
		{
			_isRtSession = isReady;
			
			if(!isReady)
				return;

			NetworkManager.MenuSystem.LobbyMenu.OnRealtimeReady();

			if(_heartBeatRoutine != null)
				StopCoroutine(_heartBeatRoutine);
			
			if(_checkHeartBeats != null)
				StopCoroutine(_checkHeartBeats);

			_heartBeatRoutine = StartCoroutine(HeartBeat());
			_checkHeartBeats = StartCoroutine(CheckHeartBeats());
		}

		/// <summary>
		/// Broadcasts SyncPlayerConnection every second. Each receiver then refreshes the sender's
		/// timestamp in _playerHeartBeatLastTimes.
		/// </summary>
		private IEnumerator HeartBeat()
		{
			WaitForSeconds waitForSeconds = new WaitForSeconds(1f);
			while (true)
			{
				yield return waitForSeconds;
					
				SendData(Types.OpCode.SyncPlayerConnection);
			}
		}

		/// <summary>
		/// Every three seconds, flags peers whose last heartbeat is more than three seconds old.
		/// For example, a last beat at 10.0 checked at 13.5 gives 3.5, which is more than 3, so the
		/// peer is marked bad. Marking a peer good again happens only when its next heartbeat
		/// packet arrives.
		/// </summary>
		private IEnumerator CheckHeartBeats()
		{
			WaitForSeconds waitForSeconds = new WaitForSeconds(CheckForHeartBeatTick);
			while (true)
			{
				yield return waitForSeconds;
				//only do this while not in the menu. 
				if (LevelManager)
				{
					float time = Time.time;
					foreach (int idPeer in _playerHeartBeatLastTimes.Keys)
					{
						if (time - _playerHeartBeatLastTimes[idPeer] > CheckForHeartBeatTick)
						{
							if (LevelManager.Game.PlayerShepherd.HasPlayerWithPeerId(idPeer))
							{
								Player player = LevelManager.Game.PlayerShepherd.GetPlayerByPeerId(idPeer);
								LevelManager.PlayerManager.PlayerWidgetConnectionBad(player);
							}
						}
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Sends this peer's id (-1 if it has none), the isHost flag and the chosen avatar index.
		/// Receivers treat it as a final assignment only when isHost is 1.
		/// </summary>
		public void PlayerChoseAvatar(int index, bool isHost)
		{
			RTData data = RTData.Get();
			data.SetInt(RtDataIndex.PeerId, _gameSparksRtUnity.PeerId ?? -1);
			data.SetInt(RtDataIndex.IsHost, isHost ? 1 : 0);
			data.SetInt(RtDataIndex.AvatarIndex, index);
			
			SendData(Types.OpCodesMenu.AvatarChange, data); // sends the choice to the host to decide if it's allowed and then send it out again.
		}
		/// <summary>
		/// Host side. IsHost is always 1, so every receiver applies the avatar directly.
		/// </summary>
		public void AvatarChange(int peerId, int avatar, bool allowed)
		{
			RTData data = RTData.Get();
			data.SetInt(RtDataIndex.PeerId, peerId);
			data.SetInt(RtDataIndex.Allow, allowed ? 1 : 0);
			data.SetInt(RtDataIndex.IsHost, 1);
			data.SetInt(RtDataIndex.AvatarIndex, avatar);
			
			SendData(Types.OpCodesMenu.AvatarChange, data); // send out an avatar change to all players (host only)
		}

		/// <summary>
		/// Host side. Writes inflation and the six investment values at the indices HostIsReady
		/// reads them from.
		/// </summary>
		public void SendHostGameIsReady(float inflation, Dictionary<int, int> investments)
		{
			RTData data = RTData.Get();
			data.SetFloat(DataIndex.InflationValue, inflation);
			data.SetInt(16, investments[50]);
			data.SetInt(17, investments[51]);
			data.SetInt(15, investments[52]);
			data.SetInt(13, investments[53]);
			data.SetInt(14, investments[54]);
			data.SetInt(18, investments[55]);
			

			SendData(Types.OpCode.HostIsReady, data);
		}
		
		public void SendGameIsReady()
		{
			SendData(Types.OpCode.PlayerIsReady);
		}

		/// <summary>
		/// Every overload sends with reliable delivery. The overloads without data send no payload.
		/// </summary>
		public void SendData(Types.OpCode opCode)
		{
			_gameSparksRtUnity.SendData((int)opCode, GameSparksRT.DeliveryIntent.RELIABLE, null);
		}
		
		/// <summary>
		/// The RTData is disposed right after sending, so the caller must not use it again.
		/// </summary>
		public void SendData(Types.OpCode opCode, RTData data)
		{
			_gameSparksRtUnity.SendData((int)opCode, GameSparksRT.DeliveryIntent.RELIABLE, data);
			
			data?.Dispose();
		}
		
		public void SendData(Types.OpCode opCode, RTData data, int[] targetPeerIds)
		{
			_gameSparksRtUnity.SendData((int)opCode, GameSparksRT.DeliveryIntent.RELIABLE, data, targetPeerIds);

			data?.Dispose();
		}
		public void SendData(Types.OpCodesMenu opCodeMenu)
		{
			_gameSparksRtUnity.SendData((int)opCodeMenu, GameSparksRT.DeliveryIntent.RELIABLE, null);
		}
		
		public void SendData(Types.OpCodesMenu opCodeMenu, RTData data)
		{
			_gameSparksRtUnity.SendData((int)opCodeMenu, GameSparksRT.DeliveryIntent.RELIABLE, data);
			
			data?.Dispose();
		}
		
		public void SendData(Types.OpCodesMenu opCodeMenu, RTData data, int[] targetPeerIds)
		{
			_gameSparksRtUnity.SendData((int)opCodeMenu, GameSparksRT.DeliveryIntent.RELIABLE, data, targetPeerIds);

			data?.Dispose();
		}

		/// <summary>
		/// Relies on SyncTable, which exists only on the host after IsReady.
		/// </summary>
		public bool ArePlayersReadyForNextWeek()
		{
			return SyncTable.IsSynced();
		}

		/// <summary>
		/// Host coroutine for the end of a week. It marks itself as waiting, then waits three
		/// seconds. If everything synced during that time, it starts the week. Otherwise it asks
		/// the unsynced peers for their data every two seconds until a sync handler starts the
		/// week, which clears both flags and ends the loop.
		/// </summary>
		public IEnumerator WaitingForEndOfWeekSync()
		{
			_isWaitingAtEndOfWeek = true;

			yield return _endOfWeekDelay;
			int tries = 0;
			if (_isSyncedForNextWeek)
			{
				Debug.Log("Data came late but was synced before endOfWeekDelay, so all is fine!");
				StartNewWeekOnline(); //do it again to be on the safe side...
			}
			else
			{
				while (!_isSyncedForNextWeek && _isWaitingAtEndOfWeek)
				{
					//should be fully synced so if it's not something is terribly wrong...
					int[] receivers = SyncTable.GetUnsyncedPeerIds().ToArray();

					// From the eighth round on, this only logs a message. The loop keeps asking.
					if (++tries >= 8)
					{
						Debug.Log("Drop unsynced players?!");
					}
					
					Debug.Log("Asking " + receivers.Length + " players for their sync data");
					// Null data means nothing is disposed. Each peer asked replies by sending its
					// own player's sync data.
					SendData(Types.OpCode.ReAskForSyncData, null, receivers);
					yield return new WaitForSeconds(2f);
				}
			}
		}
		
	}
}
