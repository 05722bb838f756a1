// Stand-in for the GameSparks client's requests that the game sends (GameSparks.Api.Requests): each setter writes the
// backend's field of that name.
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
    {
        public RegistrationRequest() : base(".RegistrationRequest", data => new RegistrationResponse(data))
        {
        }

        public RegistrationRequest SetDisplayName(string displayName) => Set("displayName", displayName);

        public RegistrationRequest SetUserName(string userName) => Set("userName", userName);

        public RegistrationRequest SetPassword(string password) => Set("password", password);
    }

    public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
    {
        public AuthenticationRequest() : base(".AuthenticationRequest", data => new AuthenticationResponse(data))
        {
        }

        public AuthenticationRequest SetUserName(string userName) => Set("userName", userName);

        public AuthenticationRequest SetPassword(string password) => Set("password", password);
    }

    public class MatchmakingRequest : GSTypedRequest<MatchmakingRequest, MatchmakingResponse>
    {
        public MatchmakingRequest() : base(".MatchmakingRequest", data => new MatchmakingResponse(data))
        {
        }

        public MatchmakingRequest SetMatchShortCode(string matchShortCode) => Set("matchShortCode", matchShortCode);

        public MatchmakingRequest SetMatchData(GSRequestData matchData) => Set("matchData", matchData.Object.DeepClone());

        public MatchmakingRequest SetSkill(int skill) => Set("skill", skill);

        public MatchmakingRequest SetAction(string action) => Set("action", action);
    }

    public class FindPendingMatchesRequest : GSTypedRequest<FindPendingMatchesRequest, FindPendingMatchesResponse>
    {
        public FindPendingMatchesRequest() : base(".FindPendingMatchesRequest", data => new FindPendingMatchesResponse(data))
        {
        }

        public FindPendingMatchesRequest SetMatchShortCode(string matchShortCode) => Set("matchShortCode", matchShortCode);
    }

    public class JoinPendingMatchRequest : GSTypedRequest<JoinPendingMatchRequest, JoinPendingMatchResponse>
    {
        public JoinPendingMatchRequest() : base(".JoinPendingMatchRequest", data => new JoinPendingMatchResponse(data))
        {
        }

        public JoinPendingMatchRequest SetMatchShortCode(string matchShortCode) => Set("matchShortCode", matchShortCode);

        public JoinPendingMatchRequest SetPendingMatchId(string pendingMatchId) => Set("pendingMatchId", pendingMatchId);
    }

    public class MatchDetailsRequest : GSTypedRequest<MatchDetailsRequest, MatchDetailsResponse>
    {
        public MatchDetailsRequest() : base(".MatchDetailsRequest", data => new MatchDetailsResponse(data))
        {
        }

        public MatchDetailsRequest SetMatchId(string matchId) => Set("matchId", matchId);
    }
}
