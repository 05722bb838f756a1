// Stand-in for the GameSparks client's responses that the game reads (GameSparks.Api.Responses): each member reads the
// backend's field of that name from the response JSON.
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class RegistrationResponse : GSTypedResponse
    {
        internal RegistrationResponse(GSData data) : base(data)
        {
        }

        public bool? NewPlayer => Data.GetBoolean("newPlayer");
    }

    public class AuthenticationResponse : GSTypedResponse
    {
        internal AuthenticationResponse(GSData data) : base(data)
        {
        }

        public string UserId => Data.GetString("userId");
    }

    public class MatchmakingResponse : GSTypedResponse
    {
        internal MatchmakingResponse(GSData data) : base(data)
        {
        }
    }

    public class FindPendingMatchesResponse : GSTypedResponse
    {
        internal FindPendingMatchesResponse(GSData data) : base(data)
        {
        }

        public GSEnumerable<_PendingMatch> PendingMatches =>
            new GSEnumerable<_PendingMatch>(Data.GetGSDataList("pendingMatches"), match => new _PendingMatch(match));

        public class _PendingMatch
        {
            private readonly GSData _data;

            internal _PendingMatch(GSData data)
            {
                _data = data;
            }

            public string Id => _data.GetString("id");

            public GSData MatchData => _data.GetGSData("matchData");

            public GSEnumerable<GSData> MatchedPlayers => new GSEnumerable<GSData>(_data.GetGSDataList("matchedPlayers"), player => player);
        }
    }

    public class JoinPendingMatchResponse : GSTypedResponse
    {
        internal JoinPendingMatchResponse(GSData data) : base(data)
        {
        }
    }

    public class MatchDetailsResponse : GSTypedResponse
    {
        internal MatchDetailsResponse(GSData data) : base(data)
        {
        }
    }

    /// <summary>Where a match's realtime session is: the game builds it from a MatchFoundMessage.</summary>
    public class FindMatchResponse : GSTypedResponse
    {
        public FindMatchResponse(GSData data) : base(data)
        {
        }

        internal string Host => Data.GetString("host");

        internal int? Port => Data.GetInt("port");

        internal string AccessToken => Data.GetString("accessToken");
    }
}
