namespace GooglePlayGames
{
    using System;
    using GooglePlayGames.BasicApi;

    /// <summary>
    /// Token client interface, declaring the methods that produce tokens for a given
    /// platform.
    /// </summary>
    internal interface TokenClient
    {
        string GetEmail();

        string GetAccessToken();

        /// <summary>
        /// The ID token arrives through the callback rather than as a return value.
        /// </summary>
        void GetIdToken(string serverClientId, Action<string> idTokenCallback);

        void SetRationale(string rationale);
    }
}
