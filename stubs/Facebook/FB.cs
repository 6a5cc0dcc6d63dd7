// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a sign-in stand-in. FB.Init
// completes at once; a login gives FacebookStandIn.Account (none chosen means the user
// cancelled) and hands out an access token that the GameSparks stand-in resolves to that
// account; FB.API("/me...") answers the signed-in account's name, id and email.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result);

    public enum HttpMethod { GET, POST, DELETE }

    public interface ILoginResult
    {
        bool Cancelled { get; }
        string Error { get; }
    }

    public interface IGraphResult
    {
        IDictionary<string, object> ResultDictionary { get; }
    }

    public class AccessToken
    {
        internal AccessToken(string tokenString) { TokenString = tokenString; }
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; }
    }

    public static class FB
    {
        internal static FacebookAccount signedIn;

        public static bool IsInitialized { get; internal set; }
        public static bool IsLoggedIn => signedIn != null;

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogOut()
        {
            signedIn = null;
            AccessToken.CurrentAccessToken = null;
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            FacebookAccount account = FacebookStandIn.Account;
            if (account != null)
            {
                signedIn = account.Copy();
                AccessToken.CurrentAccessToken = new AccessToken(FacebookStandIn.IssueToken(signedIn));
            }
            callback?.Invoke(new Result { Cancelled = account == null });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            var result = new Result();
            if (signedIn != null && query != null && (query == "/me" || query.StartsWith("/me?") || query.StartsWith("/me/")))
            {
                result.ResultDictionary["name"] = signedIn.Name;
                result.ResultDictionary["id"] = signedIn.Id;
                result.ResultDictionary["email"] = signedIn.Email;
            }
            callback?.Invoke(result);
        }

        class Result : ILoginResult, IGraphResult
        {
            public bool Cancelled { get; set; }
            public string Error { get; set; }
            public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
        }
    }

    /// <summary>A Facebook user as the stand-in knows it.</summary>
    public class FacebookAccount
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        /// <summary>Facebook ids of this user's friends.</summary>
        public List<string> FriendIds { get; set; } = new List<string>();

        internal FacebookAccount Copy() =>
            new FacebookAccount { Id = Id, Name = Name, Email = Email, FriendIds = new List<string>(FriendIds ?? new List<string>()) };
    }

    /// <summary>Control API of the Facebook stand-in (for tests and the example).</summary>
    public static class FacebookStandIn
    {
        static readonly Dictionary<string, FacebookAccount> tokens = new Dictionary<string, FacebookAccount>();

        /// <summary>The account the next login gives; null means the user cancels the login.</summary>
        public static FacebookAccount Account { get; set; }

        /// <summary>No account, logged out, not initialized, no tokens.</summary>
        public static void Reset()
        {
            Account = null;
            FB.LogOut();
            FB.IsInitialized = false;
            tokens.Clear();
        }

        internal static string IssueToken(FacebookAccount account)
        {
            string token = "fb-token-" + (tokens.Count + 1) + "-" + account.Id;
            tokens[token] = account;
            return token;
        }

        /// <summary>The account a login's token was handed out for, or null.</summary>
        internal static FacebookAccount ResolveToken(string token) =>
            token != null && tokens.TryGetValue(token, out FacebookAccount account) ? account : null;
    }
}
