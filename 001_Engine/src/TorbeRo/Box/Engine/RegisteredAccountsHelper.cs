namespace TorbeRo.Box.Engine
{
    public static class RegisteredAccountsHelper
    {
        /// <summary>
        /// The first registered account (the one the single-account pages edit), or null.
        /// </summary>
        public static SolleToAccountSettings FirstAccount
        {
            get
            {
                var accounts = ProductSettings.RegisteredAccounts.CBSettingsCollection;
                return accounts.Count > 0 ? accounts[0] : null;
            }
        }
    }

    /// <summary>
    /// Values as they were when the Options dialog opened, to tell whether Apply changed them.
    /// </summary>
    public static class OptionsState
    {
        public static string OldValueEmail { get; set; }

        public static string OldValuePassword { get; set; }
    }
}
