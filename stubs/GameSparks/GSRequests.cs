// Stand-in for the GameSparks Unity SDK's request and response classes (GameSparks.Api.Requests,
// GameSparks.Api.Responses): only the setters and response members the client calls. Send
// writes the request as its JSON wire object, hands it to the in-process server stand-in
// (GameSparks.StandIn.GameSparksServer) and calls back synchronously, inside Send.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Responses;
using GameSparks.Core;
using GameSparks.StandIn;

namespace GameSparks.Api.Requests
{
    public abstract class GSTypedRequest<TRequest, TResponse>
        where TRequest : GSTypedRequest<TRequest, TResponse>
        where TResponse : GSTypedResponse, new()
    {
        readonly GSRequestData request = new GSRequestData();

        protected GSTypedRequest() { request.Add("@class", "." + GetType().Name); }

        internal TRequest Set(string key, object value)
        {
            request.Add(key, value);
            return (TRequest)this;
        }

        /// <summary>
        /// Where the SDK sends the request over the network, GameSparksServer.Handle answers it in
        /// process here, so errors come only from that server's Offline and FailingRequest settings
        /// or from its own checks.
        /// </summary>
        public void Send(Action<TResponse> callback)
        {
            var response = new TResponse();
            response.Init(GameSparksServer.Handle(request.JSON));
            callback?.Invoke(response);
        }
    }

    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        public LogEventRequest SetEventKey(string eventKey) => Set("eventKey", eventKey);
        public LogEventRequest SetEventAttribute(string key, string value) => Set(key, value);
        public LogEventRequest SetEventAttribute(string key, long value) => Set(key, value);
        public LogEventRequest SetEventAttribute(string key, GSData value) => Set(key, value);
        public LogEventRequest SetEventAttribute(string key, List<string> value) => Set(key, value);
    }

    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse> { }

    public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
    {
        public ChangeUserDetailsRequest SetDisplayName(string displayName) => Set("displayName", displayName);
    }

    public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
    {
        public AuthenticationRequest SetUserName(string userName) => Set("userName", userName);
        public AuthenticationRequest SetPassword(string password) => Set("password", password);
    }

    public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, DeviceAuthenticationResponse>
    {
        // The SDK supplies the device's id and OS.
        public DeviceAuthenticationRequest()
        {
            Set("deviceId", GameSparksServer.DeviceId);
            // The id comes from GameSparksServer.DeviceId and the OS is a fixed string, where the
            // SDK fills both in from the device it runs on.
            Set("deviceOS", "STANDIN");
        }
        public DeviceAuthenticationRequest SetDisplayName(string displayName) => Set("displayName", displayName);
    }

    public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, FacebookConnectResponse>
    {
        public FacebookConnectRequest SetAccessToken(string accessToken) => Set("accessToken", accessToken);
        public FacebookConnectRequest SetDoNotLinkToCurrentPlayer(bool value) => Set("doNotLinkToCurrentPlayer", value);
        public FacebookConnectRequest SetSwitchIfPossible(bool value) => Set("switchIfPossible", value);
    }

    public class GetTeamRequest : GSTypedRequest<GetTeamRequest, GetTeamResponse>
    {
        public GetTeamRequest SetTeamType(string teamType) => Set("teamType", teamType);
        public GetTeamRequest SetOwnerId(string ownerId) => Set("ownerId", ownerId);
    }

    public class ListGameFriendsRequest : GSTypedRequest<ListGameFriendsRequest, ListGameFriendsResponse> { }

    public class CreateChallengeRequest : GSTypedRequest<CreateChallengeRequest, CreateChallengeResponse>
    {
        public CreateChallengeRequest SetChallengeShortCode(string shortCode) => Set("challengeShortCode", shortCode);
        public CreateChallengeRequest SetEndTime(DateTime endTime) => Set("endTime", endTime.ToUniversalTime().ToString("O"));
        public CreateChallengeRequest SetUsersToChallenge(List<string> users) => Set("usersToChallenge", users?.ToList());
    }

    public class ListMessageRequest : GSTypedRequest<ListMessageRequest, ListMessageResponse>
    {
        public ListMessageRequest SetEntryCount(long entryCount) => Set("entryCount", entryCount);
    }

    public class DismissMessageRequest : GSTypedRequest<DismissMessageRequest, DismissMessageResponse>
    {
        public DismissMessageRequest SetMessageId(string messageId) => Set("messageId", messageId);
    }
}

namespace GameSparks.Api.Responses
{
    public class LogEventResponse : GSTypedResponse { }
    public class ChangeUserDetailsResponse : GSTypedResponse { }
    public class AuthenticationResponse : GSTypedResponse { }
    public class CreateChallengeResponse : GSTypedResponse { }
    public class ListMessageResponse : GSTypedResponse { }
    public class DismissMessageResponse : GSTypedResponse { }

    public class AccountDetailsResponse : GSTypedResponse
    {
        public string UserId => BaseData.GetString("userId");
        public string DisplayName => BaseData.GetString("displayName");
        public GSData ExternalIds => BaseData.GetGSData("externalIds");
    }

    public class DeviceAuthenticationResponse : GSTypedResponse
    {
        public bool? NewPlayer => BaseData.data.GetValueOrDefault("newPlayer") as bool?;
    }

    public class FacebookConnectResponse : GSTypedResponse
    {
        public bool? NewPlayer => BaseData.data.GetValueOrDefault("newPlayer") as bool?;
    }

    /// <summary>A player as the team and friends lists give it.</summary>
    public abstract class GSPlayer : GSData
    {
        internal GSPlayer(GSData player) : base(player.data) { }
        public string Id => GetString("id");
        public string DisplayName => GetString("displayName");
        public GSData ExternalIds => GetGSData("externalIds");
    }

    public class GetTeamResponse : GSTypedResponse
    {
        public class _Player : GSPlayer
        {
            internal _Player(GSData player) : base(player) { }
        }
        public GSEnumerable<_Player> Members =>
            new GSEnumerable<_Player>((BaseData.GetGSDataList("members") ?? new List<GSData>()).Select(d => new _Player(d)));
    }

    public class ListGameFriendsResponse : GSTypedResponse
    {
        public class _Player : GSPlayer
        {
            internal _Player(GSData player) : base(player) { }
        }
        public GSEnumerable<_Player> Friends =>
            new GSEnumerable<_Player>((BaseData.GetGSDataList("friends") ?? new List<GSData>()).Select(d => new _Player(d)));
    }
}
