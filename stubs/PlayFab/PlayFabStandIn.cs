// Stand-in for the PlayFab server: accounts, the login, title data from playfab-title-data.json, used receipts, call record.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;

namespace PlayFab
{
    /// <summary>The server's side of <see cref="PlayFabClientAPI"/>; every call is recorded in <see cref="Calls"/>.</summary>
    public static class PlayFabStandIn
    {
        private static readonly Dictionary<string, string> _accounts = new Dictionary<string, string>();
        private static readonly AnswerQueue _answers = new AnswerQueue();

        /// <summary>Every call asked, with its main argument (custom id, keys, receipt data).</summary>
        public static readonly List<(string Method, string Argument)> Calls = new List<(string Method, string Argument)>();

        /// <summary>The purchase data of every receipt accepted so far.</summary>
        public static readonly HashSet<string> UsedReceipts = new HashSet<string>();

        /// <summary>The PlayFab id of the signed-in player, or null.</summary>
        public static string LoggedInPlayFabId { get; private set; }

        private static readonly string DefaultTitleDataPath = Path.Combine(AppContext.BaseDirectory, "playfab-title-data.json");

        /// <summary>The title data file's path: playfab-title-data.json beside the program, unless a test points it at
        /// its own file (Reset points it back).</summary>
        public static string TitleDataPath { get; set; } = DefaultTitleDataPath;

        /// <summary>Signs out, forgets accounts, receipts, calls and the answers not given yet; the title data is the
        /// file's again.</summary>
        public static void Reset()
        {
            TitleDataPath = DefaultTitleDataPath;
            _accounts.Clear();
            UsedReceipts.Clear();
            Calls.Clear();
            LoggedInPlayFabId = null;
            _answers.Clear();
        }

        internal static void Record(string method, string argument)
        {
            Calls.Add((method, argument));
            Console.WriteLine("[PlayFab] " + method + " " + argument);
        }

        /// <summary>Works out the answer at the end of the frame and hands it to the matching callback.</summary>
        internal static void Answer<T>(Func<(T Result, PlayFabError Error)> work, Action<T> resultCallback, Action<PlayFabError> errorCallback)
        {
            _answers.Later(() =>
            {
                var (result, error) = work();
                if (error != null)
                {
                    Console.WriteLine("[PlayFab] answers error " + error.GenerateErrorReport());
                    errorCallback?.Invoke(error);
                }
                else
                {
                    Console.WriteLine("[PlayFab] answers " + typeof(T).Name);
                    resultCallback?.Invoke(result);
                }
            });
        }

        internal static (T, PlayFabError) NotLoggedIn<T>() => (default, Error(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method"));

        internal static (LoginResult, PlayFabError) Login(string customId)
        {
            if (!_accounts.TryGetValue(customId, out var playFabId))
            {
                playFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
                _accounts[customId] = playFabId;
            }
            LoggedInPlayFabId = playFabId;
            return (new LoginResult { PlayFabId = playFabId }, null);
        }

        internal static (GetTitleDataResult, PlayFabError) TitleData(List<string> keys)
        {
            var all = File.Exists(TitleDataPath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(TitleDataPath))
                : new Dictionary<string, string>();
            var data = keys == null || keys.Count == 0 ? all : all.Where(pair => keys.Contains(pair.Key)).ToDictionary(pair => pair.Key, pair => pair.Value);
            return (new GetTitleDataResult { Data = data }, null);
        }

        internal static (ValidateGooglePlayPurchaseResult, PlayFabError) Validate(string receiptJson)
        {
            try
            {
                JsonDocument.Parse(receiptJson ?? string.Empty).Dispose();
            }
            catch (JsonException)
            {
                return (null, Error(PlayFabErrorCode.Unknown, "The receipt data is not valid JSON"));
            }
            if (!UsedReceipts.Add(receiptJson))
            {
                return (null, Error(PlayFabErrorCode.ReceiptAlreadyUsed, "Receipt already used"));
            }
            return (new ValidateGooglePlayPurchaseResult(), null);
        }

        private static PlayFabError Error(PlayFabErrorCode code, string message) =>
            new PlayFabError { Error = code, ErrorMessage = message, HttpCode = 400, HttpStatus = "BadRequest" };
    }
}
