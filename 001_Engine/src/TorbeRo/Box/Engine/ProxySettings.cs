using System;
using System.Net;
using System.Xml.Serialization;
using TorbeRo.Client.Options;

namespace TorbeRo.Box.Engine
{
    /// <summary>
    /// Proxy used for every connection of the process; stored with the accounts.
    /// </summary>
    public class ProxySettings
    {
        public bool UseProxy { get; set; }

        /// <summary>
        /// Use the system's proxy settings (auto-detect) instead of Address and Port.
        /// </summary>
        public bool UseDefault { get; set; }

        public bool UseAuthentication { get; set; }

        public string Address { get; set; }

        public int Port { get; set; }

        public string Domain { get; set; }

        public string User { get; set; }

        [XmlElement("Password")]
        public string PasswordEncrypted { get; set; }

        [XmlIgnore]
        public string Password
        {
            get { return Settings.Decrypt(PasswordEncrypted); }
            set { PasswordEncrypted = Settings.Encrypt(value); }
        }

        public ProxySettings()
        {
            Port = 80;
        }

        /// <summary>
        /// Makes these settings the process-wide proxy (WebRequest.DefaultWebProxy).
        /// </summary>
        public void Apply()
        {
            IWebProxy proxy;
            if (!UseProxy)
            {
                proxy = new WebProxy();
            }
            else if (UseDefault)
            {
                proxy = WebRequest.GetSystemWebProxy();
                proxy.Credentials = CredentialCache.DefaultCredentials;
            }
            else
            {
                proxy = new WebProxy(Address, Port);
                if (UseAuthentication)
                    proxy.Credentials = new NetworkCredential(User, Password, Domain);
            }
            WebRequest.DefaultWebProxy = proxy;
            Log.Info(String.Format("Proxy applied: {0}", UseProxy ? (UseDefault ? "system" : Address + ":" + Port) : "none"));
        }
    }
}
