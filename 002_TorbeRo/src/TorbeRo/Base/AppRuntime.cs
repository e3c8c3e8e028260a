namespace TorbeRo.Base
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Security;
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// Process-wide runtime services. It checks the server certificate of every SSL connection:
    /// a certificate with errors is put to the subscribers of CertificateError, and refused when
    /// nobody accepts it. A certificate accepted for good is trusted until the program ends.
    /// </summary>
    public class AppRuntime
    {
        private static readonly object s_lock = new object();
        private static AppRuntime s_instance;
        private readonly HashSet<string> m_trusted = new HashSet<string>();
        private EventHandler<CertificateErrorEventArgs> m_certificateError;

        private AppRuntime()
        {
            ServicePointManager.ServerCertificateValidationCallback += ValidateCertificate;
        }

        public static AppRuntime GetInstance()
        {
            lock (s_lock)
            {
                return s_instance ?? (s_instance = new AppRuntime());
            }
        }

        public void SubscribeCertificateError(EventHandler<CertificateErrorEventArgs> handler)
        {
            lock (s_lock) m_certificateError += handler;
        }

        public void UnsubscribeCertificateError(EventHandler<CertificateErrorEventArgs> handler)
        {
            lock (s_lock) m_certificateError -= handler;
        }

        private bool ValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            if (errors == SslPolicyErrors.None) return true;
            if (certificate == null) return false;
            string hash = certificate.GetCertHashString();
            EventHandler<CertificateErrorEventArgs> handler;
            lock (s_lock)
            {
                if (m_trusted.Contains(hash)) return true;
                handler = m_certificateError;
            }
            if (handler == null) return false;

            var request = sender as WebRequest;
            var args = new CertificateErrorEventArgs(certificate, errors, request != null ? request.RequestUri : null);
            handler(this, args);
            if (args.Accept && args.AlwaysAccept)
            {
                lock (s_lock) m_trusted.Add(hash);
            }
            return args.Accept;
        }
    }

    /// <summary>
    /// One certificate with errors; the subscriber records the user's answer in Accept and
    /// AlwaysAccept.
    /// </summary>
    public class CertificateErrorEventArgs : EventArgs
    {
        public CertificateErrorEventArgs(X509Certificate certificate, SslPolicyErrors errors, Uri address)
        {
            Certificate = certificate;
            Errors = errors;
            Address = address;
        }

        public X509Certificate Certificate { get; private set; }

        public SslPolicyErrors Errors { get; private set; }

        public Uri Address { get; private set; }

        public bool Accept { get; set; }

        public bool AlwaysAccept { get; set; }
    }
}
