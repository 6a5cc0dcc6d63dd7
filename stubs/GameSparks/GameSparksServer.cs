// Stand-in for the game's GameSparks backend (the platform's players, teams, challenges and
// messages, and the game's cloud-code events of shared/server-protocol.md), run in-process.
// It keeps real state: players by device id, Facebook id or user name, each with its progress
// document; what a save writes, the next query reads. Requests arrive as their JSON wire
// object and are answered with the response object; errors are {"error":{key:value}}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using Facebook.MiniJSON;
using Facebook.Unity;
using GameSparks.Core;

namespace GameSparks.StandIn
{
    /// <summary>A player on the server: the account and its progress document.</summary>
    public class Player
    {
        internal Player(string id) { Id = id; }

        public string Id { get; }
        public string DisplayName { get; internal set; }
        public string DeviceId { get; internal set; }
        public string FacebookId { get; internal set; }
        internal string UserName, Password;
        internal List<string> FacebookFriendIds = new List<string>();

        // The progress document: { data:{...}, giftedList:[...], pendingFriendRequest:[...], FBLoggedIn }.
        public Dictionary<string, string> Data { get; } = new Dictionary<string, string>();
        public List<string> GiftedList { get; } = new List<string>();
        public List<string> PendingFriendRequest { get; } = new List<string>();
        public string FBLoggedIn { get; internal set; }
        /// <summary>The progress document is missing: queries of it give no player_Data, FRIEND_DATA_FIXEDQUERY no row.</summary>
        public bool NoDocument { get; set; }

        /// <summary>The other members of this player's friendsList team.</summary>
        public List<string> Friends { get; } = new List<string>();
    }

    /// <summary>The server stand-in and its control API (for tests and the example).</summary>
    public static class GameSparksServer
    {
        public const string DefaultDeviceId = "device-0001";

        class Message
        {
            public string Id, To;
            public Dictionary<string, object> Data;
        }

        class ServerError : Exception
        {
            public readonly string Key, Value;
            public ServerError(string key, string value) { Key = key; Value = value; }
        }

        static readonly List<Player> players = new List<Player>();
        static readonly List<Message> messages = new List<Message>();
        static readonly Dictionary<string, (string From, string To)> friendRequests = new Dictionary<string, (string, string)>();
        static int lastId;
        static Random random = new Random(1);

        /// <summary>The device this process signs in as (DeviceAuthenticationRequest).</summary>
        public static string DeviceId { get; set; } = DefaultDeviceId;
        /// <summary>When true every request answers {"error":"timeout"}.</summary>
        public static bool Offline { get; set; }
        /// <summary>Requests of this class (e.g. "AccountDetailsRequest") answer {"error":"timeout"}.</summary>
        public static string FailingRequest { get; set; }
        /// <summary>When true a player with no linked account comes without externalIds, as the platform may send it.</summary>
        public static bool OmitEmptyExternalIds { get; set; }
        /// <summary>What the GAME_VERSION event answers; null leaves currentGameVersion out.</summary>
        public static string GameVersion { get; set; }
        /// <summary>The server's clock, in UTC (GET_SERVER_TIME, message times).</summary>
        public static Func<DateTime> Clock { get; set; } = () => DateTime.UtcNow;
        /// <summary>The signed-in player's id, or null.</summary>
        public static string CurrentPlayerId { get; private set; }

        /// <summary>Forgets all players, messages and requests, logs out, restores the defaults.</summary>
        public static void Reset()
        {
            players.Clear();
            messages.Clear();
            friendRequests.Clear();
            lastId = 0;
            random = new Random(1);
            CurrentPlayerId = null;
            DeviceId = DefaultDeviceId;
            Offline = false;
            FailingRequest = null;
            OmitEmptyExternalIds = false;
            GameVersion = null;
            Clock = () => DateTime.UtcNow;
        }

        public static Player FindPlayer(string playerId) => players.Find(p => p.Id == playerId);
        public static Player FindPlayerByDevice(string deviceId) => players.Find(p => deviceId != null && p.DeviceId == deviceId);
        public static Player FindPlayerByFacebookId(string facebookId) => players.Find(p => facebookId != null && p.FacebookId == facebookId);

        internal static void LogOut() => CurrentPlayerId = null;

        /// <summary>Answers one request (its JSON wire object) with the response object.</summary>
        internal static GSData Handle(string requestJson)
        {
            var request = (Dictionary<string, object>)Json.Deserialize(requestJson);
            string type = ((string)request["@class"]).TrimStart('.');
            Dictionary<string, object> response;
            try
            {
                if (Offline || type == FailingRequest) throw new ServerError("error", "timeout");
                response = Serve(type, request);
            }
            catch (ServerError e)
            {
                response = new Dictionary<string, object> { ["error"] = new Dictionary<string, object> { [e.Key] = e.Value } };
            }
            response["@class"] = "." + type.Replace("Request", "Response");
            string json = JsonSerializer.Serialize(response, GSData.JsonOptions);
            return new GSData((Dictionary<string, object>)Json.Deserialize(json));
        }

        static Dictionary<string, object> Serve(string type, Dictionary<string, object> rq)
        {
            switch (type)
            {
                case "DeviceAuthenticationRequest": return DeviceAuthentication(rq);
                case "FacebookConnectRequest": return FacebookConnect(rq);
                case "AuthenticationRequest": return Authentication(rq);
            }
            Player me = FindPlayer(CurrentPlayerId) ?? throw new ServerError("authentication", "NOTAUTHORISED");
            switch (type)
            {
                case "LogEventRequest":
                    return new Dictionary<string, object> { ["scriptData"] = LogEvent(me, rq) };
                case "AccountDetailsRequest":
                    return new Dictionary<string, object> { ["userId"] = me.Id, ["displayName"] = me.DisplayName, ["externalIds"] = ExternalIds(me) };
                case "ChangeUserDetailsRequest":
                    me.DisplayName = Str(rq, "displayName") ?? me.DisplayName;
                    return new Dictionary<string, object>();
                case "GetTeamRequest":
                    if (Str(rq, "teamType") != "friendsList") throw new ServerError("teamType", "INVALID");
                    Player owner = rq.ContainsKey("ownerId") ? FindPlayer(Str(rq, "ownerId")) : me;
                    var members = owner == null ? new List<Player>() : new[] { owner.Id }.Concat(owner.Friends).Select(FindPlayer).Where(p => p != null).ToList();
                    return new Dictionary<string, object> { ["members"] = members.Select(Summary).ToList() };
                case "ListGameFriendsRequest":
                    return new Dictionary<string, object> { ["friends"] = players.Where(p => AreFacebookFriends(me, p)).Select(Summary).ToList() };
                case "CreateChallengeRequest": return CreateChallenge(me, rq);
                case "ListMessageRequest":
                    long count = rq.GetValueOrDefault("entryCount") as long? ?? int.MaxValue;
                    var mine = messages.Where(m => m.To == me.Id).Reverse().Take((int)Math.Min(count, int.MaxValue));
                    return new Dictionary<string, object> { ["messageList"] = mine.Select(m => new Dictionary<string, object> { ["messageId"] = m.Id, ["data"] = m.Data }).ToList() };
                case "DismissMessageRequest":
                    Message message = messages.Find(m => m.Id == Str(rq, "messageId") && m.To == me.Id) ?? throw new ServerError("messageId", "INVALID");
                    messages.Remove(message);
                    return new Dictionary<string, object>();
                default: throw new ServerError("@class", "UNRECOGNISED");
            }
        }

        // ---- Authentication ----

        static Dictionary<string, object> SignIn(Player p, bool newPlayer)
        {
            CurrentPlayerId = p.Id;
            return new Dictionary<string, object> { ["userId"] = p.Id, ["displayName"] = p.DisplayName, ["newPlayer"] = newPlayer };
        }

        static Player NewPlayer(string displayName)
        {
            var p = new Player(NextId()) { DisplayName = displayName };
            players.Add(p);
            return p;
        }

        static Dictionary<string, object> DeviceAuthentication(Dictionary<string, object> rq)
        {
            string deviceId = Str(rq, "deviceId");
            if (string.IsNullOrEmpty(deviceId)) throw new ServerError("deviceId", "REQUIRED");
            Player p = FindPlayerByDevice(deviceId);
            if (p != null) return SignIn(p, false);
            p = NewPlayer(Str(rq, "displayName"));
            p.DeviceId = deviceId;
            return SignIn(p, true);
        }

        static Dictionary<string, object> FacebookConnect(Dictionary<string, object> rq)
        {
            FacebookAccount account = FacebookStandIn.ResolveToken(Str(rq, "accessToken")) ?? throw new ServerError("accessToken", "NOTAUTHENTICATED");
            Player me = FindPlayer(CurrentPlayerId), p = FindPlayerByFacebookId(account.Id);
            bool newPlayer = false;
            if (p == null)
            {
                if (me != null && me.FacebookId == null && !Bool(rq, "doNotLinkToCurrentPlayer")) p = me;   // link to the current player
                else { p = NewPlayer(account.Name); newPlayer = true; }
                p.FacebookId = account.Id;
            }
            else if (me != null && me != p && !Bool(rq, "switchIfPossible"))
                throw new ServerError("accessToken", "ACCOUNT_ALREADY_LINKED");
            p.DisplayName = p.DisplayName ?? account.Name;
            p.FacebookFriendIds = new List<string>(account.FriendIds ?? new List<string>());
            return SignIn(p, newPlayer);
        }

        // A user name seen for the first time registers it with that password.
        static Dictionary<string, object> Authentication(Dictionary<string, object> rq)
        {
            string userName = Str(rq, "userName"), password = Str(rq, "password");
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password)) throw new ServerError("DETAILS", "UNRECOGNISED");
            Player p = players.Find(x => x.UserName == userName);
            if (p != null && p.Password != password) throw new ServerError("DETAILS", "UNRECOGNISED");
            if (p != null) return SignIn(p, false);
            // The platform's AuthenticationRequest creates no players and answers DETAILS
            // UNRECOGNISED for an unknown user name; this stub registers the name and signs in as
            // a new player instead.
            p = NewPlayer(userName);
            p.UserName = userName;
            p.Password = password;
            return SignIn(p, true);
        }

        // ---- Social ----

        static Dictionary<string, object> ExternalIds(Player p)
        {
            var ids = new Dictionary<string, object>();
            if (p.FacebookId != null) ids["FB"] = p.FacebookId;
            return ids.Count == 0 && OmitEmptyExternalIds ? null : ids;
        }

        static Dictionary<string, object> Summary(Player p) =>
            new Dictionary<string, object> { ["id"] = p.Id, ["displayName"] = p.DisplayName, ["externalIds"] = ExternalIds(p) };

        // Facebook friendship as either account lists it.
        static bool AreFacebookFriends(Player a, Player b) =>
            a != b && a.FacebookId != null && b.FacebookId != null &&
            (a.FacebookFriendIds.Contains(b.FacebookId) || b.FacebookFriendIds.Contains(a.FacebookId));

        static Dictionary<string, object> CreateChallenge(Player me, Dictionary<string, object> rq)
        {
            string code = Str(rq, "challengeShortCode");
            if (code != "friendRequest" && code != "gift") throw new ServerError("challengeShortCode", "INVALID");
            List<string> users = StrList(rq.GetValueOrDefault("usersToChallenge"));
            if (users.Count == 0 || users.Any(u => FindPlayer(u) == null)) throw new ServerError("usersToChallenge", "INVALID");
            if (!DateTime.TryParse(Str(rq, "endTime"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out DateTime endTime))
                throw new ServerError("endTime", "REQUIRED");
            foreach (string to in users)
            {
                string requestId = null;
                if (code == "friendRequest")
                {
                    requestId = NextId();
                    friendRequests[requestId] = (me.Id, to);
                    AddOnce(me.PendingFriendRequest, to);
                }
                Post(to, code, me, EpochMs(endTime), requestId);
            }
            return new Dictionary<string, object> { ["challengeInstanceId"] = NextId() };
        }

        static void Post(string to, string messageType, Player from, long timeExpired, string friendRequestId = null)
        {
            string name = from.Data.GetValueOrDefault("PlayerName") ?? from.DisplayName;
            string text = messageType == "gift" ? name + " sent you a gift."
                : messageType == "friendRequest" ? name + " wants to be your friend."
                : name + " accepted your friend request.";
            var data = new Dictionary<string, object>
            {
                ["messageType"] = messageType, ["message"] = text, ["senderId"] = from.Id,
                ["timeCreated"] = EpochMs(Clock()), ["timeExpired"] = timeExpired,
            };
            if (friendRequestId != null) data["friendRequestId"] = friendRequestId;
            messages.Add(new Message { Id = NextId(), To = to, Data = data });
        }

        static void AnswerFriendRequest(Player me, string requestId, bool accept)
        {
            if (requestId == null || !friendRequests.TryGetValue(requestId, out var request) || request.To != me.Id)
                throw new ServerError("friendRequestId", "INVALID");
            friendRequests.Remove(requestId);
            Player from = FindPlayer(request.From);
            if (from == null) return;
            from.PendingFriendRequest.Remove(me.Id);
            if (!accept) return;
            AddOnce(me.Friends, from.Id);
            AddOnce(from.Friends, me.Id);
            Post(from.Id, "acceptFriendRequest", me, EpochMs(Clock().AddDays(30)));
        }

        // ---- Cloud-code events (LogEventRequest) ----

        static Dictionary<string, object> LogEvent(Player me, Dictionary<string, object> rq)
        {
            var result = new Dictionary<string, object>();
            switch (Str(rq, "eventKey"))
            {
                case "PROG_UPDATE":
                    Set(me, Str(rq, "PATH") ?? throw new ServerError("PATH", "REQUIRED"), rq.GetValueOrDefault("VAL"));
                    break;
                case "PROG_QUERY":
                    result["player_Data"] = Query(me, rq.GetValueOrDefault("PATH"));
                    break;
                case "FRIEND_DATA_QUERY":
                    result["player_Data"] = Query(FindPlayer(Str(rq, "ID")) ?? throw new ServerError("ID", "INVALID"), rq.GetValueOrDefault("PATH"));
                    break;
                case "FRIEND_DATA_FIXEDQUERY":
                    result["player_Data"] = StrList(rq.GetValueOrDefault("ID")).Where(id => FindPlayer(id)?.NoDocument != true).Select(FriendRow).ToList();
                    break;
                case "FIND_RANDOM_PLAYER":
                    List<string> exclude = StrList(rq.GetValueOrDefault("currentFriendList"));
                    long count = rq.GetValueOrDefault("entryCount") as long? ?? int.MaxValue;
                    result["random_player"] = players.Where(p => p != me && !exclude.Contains(p.Id)).OrderBy(p => random.Next())
                        .Take((int)Math.Min(count, int.MaxValue)).Select(p => new Dictionary<string, object> { ["_id"] = p.Id }).ToList();
                    break;
                case "ACCEPT_FRIEND_REQUEST":
                    AnswerFriendRequest(me, Str(rq, "friendRequestId"), true);
                    break;
                case "DENY_FRIEND_REQUEST":
                    AnswerFriendRequest(me, Str(rq, "friendRequestId"), false);
                    break;
                case "REMOVE_FRIEND":
                    string friendId = Str(rq, "friendPlayerID") ?? throw new ServerError("friendPlayerID", "REQUIRED");
                    me.Friends.Remove(friendId);
                    FindPlayer(friendId)?.Friends.Remove(me.Id);
                    break;
                case "GIFTED_FRIENDS":
                    AddOnce(me.GiftedList, Str(rq, "VAL") ?? throw new ServerError("VAL", "REQUIRED"));
                    break;
                case "GET_SERVER_TIME":
                    result["currentServerTime"] = EpochMs(Clock());
                    break;
                case "GET_FB_ID":
                    result["FbID"] = (FindPlayer(Str(rq, "GSID")) ?? throw new ServerError("GSID", "INVALID")).FacebookId ?? "";
                    break;
                case "GAME_VERSION":
                    if (GameVersion != null) result["currentGameVersion"] = GameVersion;
                    break;
                default: throw new ServerError("eventKey", "INVALID");
            }
            return result;
        }

        static Dictionary<string, object> Document(Player p)
        {
            var doc = new Dictionary<string, object>
            {
                ["data"] = new Dictionary<string, string>(p.Data),
                ["giftedList"] = p.GiftedList.ToList(),
                ["pendingFriendRequest"] = p.PendingFriendRequest.ToList(),
            };
            if (p.FBLoggedIn != null) doc["FBLoggedIn"] = p.FBLoggedIn;
            return doc;
        }

        // PATH "" gives the whole document, a key or a list of keys only those top-level fields; no document, nothing.
        static Dictionary<string, object> Query(Player p, object path)
        {
            if (p.NoDocument) return null;
            Dictionary<string, object> doc = Document(p);
            if (path == null) throw new ServerError("PATH", "REQUIRED");
            if (path as string == "") return doc;
            return StrList(path).Where(doc.ContainsKey).ToDictionary(k => k, k => doc[k]);
        }

        // PATH "" sets each dotted key of VAL; "data" replaces the save; "data.K" sets one value
        // (null removes it); "FBLoggedIn" a string; "giftedList"/"pendingFriendRequest" a list.
        static void Set(Player p, string path, object value)
        {
            if (path == "" && value is Dictionary<string, object> all)
                foreach (var kv in all) Set(p, kv.Key, kv.Value);
            else if (path == "data" && value is Dictionary<string, object> data)
            {
                p.Data.Clear();
                foreach (var kv in data) Set(p, "data." + kv.Key, kv.Value);
            }
            else if (path.StartsWith("data.", StringComparison.Ordinal) && path.Length > 5)
            {
                if (value == null) p.Data.Remove(path.Substring(5));
                else p.Data[path.Substring(5)] = Scalar(value);
            }
            else if (path == "FBLoggedIn")
                p.FBLoggedIn = value == null ? null : Scalar(value);
            else if ((path == "giftedList" || path == "pendingFriendRequest") && value is List<object> list)
            {
                List<string> target = path == "giftedList" ? p.GiftedList : p.PendingFriendRequest;
                target.Clear();
                target.AddRange(list.Select(Scalar));
            }
            else throw new ServerError("PATH", "INVALID");
        }

        // A friend's card: every key present, values strings or null; CurrentMon is the record of
        // the first id in ActiveMonIds; a player who never chose a gender has "2" (undefined).
        static Dictionary<string, object> FriendRow(string id)
        {
            Player p = FindPlayer(id);
            string Get(string key) => p != null && key != null && p.Data.TryGetValue(key, out string v) ? v : null;
            string firstMon = (Get("ActiveMonIds") ?? "").Split(',').FirstOrDefault(m => m != "");
            return new Dictionary<string, object>
            {
                ["_id"] = id, ["PlayerName"] = Get("PlayerName"), ["UserGender"] = Get("UserGender") ?? (p == null ? null : "2"),
                ["UserLevel"] = Get("UserLevel"), ["AvatarId"] = Get("AvatarId"), ["UserFood"] = Get("UserFood"),
                ["CurrentMon"] = Get(firstMon),
            };
        }

        // ---- Helpers ----

        static string NextId() => (++lastId).ToString("x24");

        static long EpochMs(DateTime time) => (long)(time.ToUniversalTime() - DateTime.UnixEpoch).TotalMilliseconds;

        static string Str(Dictionary<string, object> rq, string key) => rq.GetValueOrDefault(key) as string;

        static bool Bool(Dictionary<string, object> rq, string key) => rq.GetValueOrDefault(key) is bool b && b;

        static List<string> StrList(object value) =>
            value is List<object> list ? list.Select(Scalar).ToList()
            : value is string s ? new List<string> { s }
            : new List<string>();

        static string Scalar(object value) =>
            value is string s ? s
            : value is bool b ? b.ToString()
            : value is long || value is double ? Convert.ToString(value, CultureInfo.InvariantCulture)
            : throw new ServerError("VAL", "INVALID");

        static void AddOnce(List<string> list, string item)
        {
            if (!list.Contains(item)) list.Add(item);
        }
    }
}
