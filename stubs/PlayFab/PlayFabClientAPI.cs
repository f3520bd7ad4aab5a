// Stand-in for the PlayFab client SDK (PlayFab): the client API, its error and error codes; the server is PlayFabStandIn.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace PlayFab
{
    /// <summary>The server's error codes used.</summary>
    public enum PlayFabErrorCode
    {
        Unknown,
        NotAuthenticated,
        ReceiptAlreadyUsed
    }

    /// <summary>An error answer of the server.</summary>
    public class PlayFabError
    {
        /// <summary>The error code.</summary>
        public PlayFabErrorCode Error;
        /// <summary>The server's message.</summary>
        public string ErrorMessage;
        /// <summary>Details per field; null when there are none.</summary>
        public Dictionary<string, List<string>> ErrorDetails;
        /// <summary>The HTTP status code.</summary>
        public int HttpCode;
        /// <summary>The HTTP status text.</summary>
        public string HttpStatus;

        /// <summary>A one-line report of the error.</summary>
        public string GenerateErrorReport() => Error + ": " + ErrorMessage;
    }

    /// <summary>The client calls; each answer comes at the end of the frame, as a network call answers later.</summary>
    public static class PlayFabClientAPI
    {
        /// <summary>Whether a login has succeeded.</summary>
        public static bool IsClientLoggedIn() => PlayFabStandIn.LoggedInPlayFabId != null;

        /// <summary>Signs in with the game's id, creating the account on first use.</summary>
        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            PlayFabStandIn.Record("LoginWithCustomID", request.CustomId);
            PlayFabStandIn.Answer(() => PlayFabStandIn.Login(request.CustomId), resultCallback, errorCallback);
        }

        /// <summary>Reads title data (needs a login).</summary>
        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            PlayFabStandIn.Record("GetTitleData", request.Keys == null ? "" : string.Join(",", request.Keys));
            bool loggedIn = IsClientLoggedIn();
            PlayFabStandIn.Answer(() => loggedIn ? PlayFabStandIn.TitleData(request.Keys) : PlayFabStandIn.NotLoggedIn<GetTitleDataResult>(), resultCallback, errorCallback);
        }

        /// <summary>Checks a Google Play purchase (needs a login): accepted once, ReceiptAlreadyUsed after, Unknown if the data is not JSON.</summary>
        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            PlayFabStandIn.Record("ValidateGooglePlayPurchase", request.ReceiptJson);
            bool loggedIn = IsClientLoggedIn();
            PlayFabStandIn.Answer(() => loggedIn ? PlayFabStandIn.Validate(request.ReceiptJson) : PlayFabStandIn.NotLoggedIn<ValidateGooglePlayPurchaseResult>(), resultCallback, errorCallback);
        }
    }
}
