// Stand-in for the PlayFab client SDK (PlayFab.ClientModels): the requests and results the game sends and reads.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    /// <summary>Signs in with the game's own id for the player.</summary>
    public class LoginWithCustomIDRequest
    {
        /// <summary>The game's id for the player.</summary>
        public string CustomId;
        /// <summary>Create the account if no account has this id.</summary>
        public bool? CreateAccount;
    }

    /// <summary>The answer to a login.</summary>
    public class LoginResult
    {
        /// <summary>The server's id of the player.</summary>
        public string PlayFabId;
    }

    /// <summary>Asks for title-wide key/value data.</summary>
    public class GetTitleDataRequest
    {
        /// <summary>The keys wanted; null or empty for all.</summary>
        public List<string> Keys;
    }

    /// <summary>The title data asked for.</summary>
    public class GetTitleDataResult
    {
        /// <summary>Key to value (values are strings, often JSON text).</summary>
        public Dictionary<string, string> Data;
    }

    /// <summary>Asks the server to check a Google Play purchase.</summary>
    public class ValidateGooglePlayPurchaseRequest
    {
        /// <summary>The purchase data (JSON) from the store's receipt.</summary>
        public string ReceiptJson;
        /// <summary>The store's signature of the purchase data.</summary>
        public string Signature;
    }

    /// <summary>The answer to an accepted purchase; it carries nothing more than its arrival.</summary>
    public class ValidateGooglePlayPurchaseResult
    {
    }
}
