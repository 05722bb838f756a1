// Stand-in for the GameSparks client's matchmaking messages (GameSparks.Api.Messages): each type's static Listener is
// called with the message the backend pushes; each member reads the backend's field of that name.
using System;
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
    /// <summary>A message listing the match's participants; MatchFoundMessage and MatchUpdatedMessage share its _Participant.</summary>
    public abstract class GSMatchMessage : GSTypedResponse
    {
        internal GSMatchMessage(GSData data) : base(data)
        {
        }

        public GSEnumerable<_Participant> Participants =>
            new GSEnumerable<_Participant>(Data.GetGSDataList("participants"), participant => new _Participant(participant));

        public class _Participant
        {
            private readonly GSData _data;

            internal _Participant(GSData data)
            {
                _data = data;
            }

            public string Id => _data.GetString("id");

            public string DisplayName => _data.GetString("displayName");

            public int? PeerId => _data.GetInt("peerId");
        }
    }

    public class MatchFoundMessage : GSMatchMessage
    {
        internal MatchFoundMessage(GSData data) : base(data)
        {
        }

        public static Action<MatchFoundMessage> Listener { get; set; }

        public GSData MatchData => Data.GetGSData("matchData");

        public string Host => Data.GetString("host");

        public int? Port => Data.GetInt("port");

        public string AccessToken => Data.GetString("accessToken");
    }

    public class MatchNotFoundMessage : GSTypedResponse
    {
        internal MatchNotFoundMessage(GSData data) : base(data)
        {
        }

        public static Action<MatchNotFoundMessage> Listener { get; set; }
    }

    public class MatchUpdatedMessage : GSMatchMessage
    {
        internal MatchUpdatedMessage(GSData data) : base(data)
        {
        }

        public static Action<MatchUpdatedMessage> Listener { get; set; }

        public List<string> AddedPlayers => Data.GetStringList("addedPlayers");

        public List<string> RemovedPlayers => Data.GetStringList("removedPlayers");
    }
}
