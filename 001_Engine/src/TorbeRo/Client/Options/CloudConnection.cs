using System;
using TorbeRo.GoogleClient.Data;

namespace TorbeRo.Client.Options
{
    /// <summary>
    /// Opens the storage of an account; the client comes from StorageFactory.CreateProvider, so a
    /// connection test runs through the same provider as the sync.
    /// </summary>
    public static class CloudConnectionFactory
    {
        public static CloudConnection Create(Settings settings)
        {
            return new CloudConnection(settings);
        }
    }

    public interface IInteractiveAuth
    {
        void Authenticate(object owner);
    }

    public class AuthenticationResultArgs : EventArgs
    {
        private readonly AuthToken result;

        public AuthenticationResultArgs(AuthToken result)
        {
            this.result = result;
        }

        public AuthToken GetResult()
        {
            return result;
        }
    }

    public class CloudConnection : IInteractiveAuth
    {
        private readonly Settings settings;
        private StorageBase client;

        public CloudConnection(Settings settings)
        {
            this.settings = settings;
        }

        public Settings GetSettings()
        {
            return settings;
        }

        public StorageBase GetClient()
        {
            return client ?? (client = StorageFactory.CreateProvider(settings));
        }

        /// <summary>
        /// Google sign-in: asks the sign-in service for the account's tokens and hands them to the
        /// settings' listeners before returning.
        /// </summary>
        public void Authenticate(object owner)
        {
            IGoogleSettings google = settings as IGoogleSettings;
            if (google == null)
                return;
            AuthToken token = new GoogleAuthFlow().RequestToken(GoogleAuth.ClientId(), GoogleAuth.ClientSecret(), Guid.NewGuid().ToString("N"), null);
            google.OnInteractiveAuthenticationProceeded(new AuthenticationResultArgs(token));
        }
    }
}
