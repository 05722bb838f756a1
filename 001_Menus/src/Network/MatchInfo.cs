/*
 * A read-only value object filled once through the constructor and exposed as public readonly
 * fields. MatchMakingNetworkManager builds these from pending-match data, and ToString prints
 * every field as its own labelled line.
 */
using System.Text;

namespace Network
{
    /// <summary>
	/// Information about a ongoing match in the matchmaking system. Each MatchInfo object contains information about game type, size and if the match is full.
	/// </summary>
    public class MatchInfo
    {
        public readonly string Id;
        public readonly string HostId;
        public readonly string HostDisplayName;
        public readonly bool IsPrivate;
        /// <summary>
        /// Values come straight from the match data. MatchMakingNetworkManager puts -1 into
        /// GameLength, MaxPlayerCount and TimeLimit when the data lacks them, and a missing private
        /// flag arrives here as true.
        /// </summary>
        public readonly int GameLength;
        public readonly int MaxPlayerCount;
        /// <summary>
        /// A snapshot of the matched-player count taken when the pending list was fetched; it does
        /// not update afterwards.
        /// </summary>
        public readonly int CurrentPlayerCount;
        public readonly int TimeLimit;

        public MatchInfo(string id, string hostId, string hostDisplayName, bool isPrivate, int gameLength, int maxPlayerCount, int currentPlayerCount, int timeLimit)
        {
            Id = id;
            HostId = hostId;
            HostDisplayName = hostDisplayName;
            IsPrivate = isPrivate;
            GameLength = gameLength;
            MaxPlayerCount = maxPlayerCount;
            CurrentPlayerCount = currentPlayerCount;
            TimeLimit = timeLimit;
        }

        public override string ToString()
        {
            StringBuilder s = new StringBuilder();

            s.Append("Id " + Id + "\n");
            s.Append("Host Id " + HostId + "\n");
            s.Append("Host Display Name " + HostDisplayName + "\n");
            s.Append(string.Format("Is Private {0}\n", IsPrivate));
            s.Append(string.Format("Game Length {0}\n", GameLength));
            s.Append(string.Format("Max Players {0}\n", MaxPlayerCount));
            s.Append(string.Format("Curr Players {0}\n", CurrentPlayerCount));
            s.Append(string.Format("Time Limit {0}\n", TimeLimit));

            return s.ToString();
        }
    }
}
