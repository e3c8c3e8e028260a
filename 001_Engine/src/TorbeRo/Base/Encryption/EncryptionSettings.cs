namespace TorbeRo.Base.Encryption
{
    public enum EncryptionAlgorithm
    {
        AES,
        AES_256 = AES
    }

    /// <summary>
    /// Encryption of one transfer (or of the product's settings): whether to encrypt, and with what.
    /// </summary>
    public class EncryptionSettings
    {
        public bool UseEncryption { get; set; }
        public EncryptionAlgorithm Algorithm { get; set; }
        public int KeySize { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// The options every transfer of this process starts from; CommonOptions.CoEncryption pushes the
    /// product's encryption and compression choice into AdvancedOptions.
    /// </summary>
    public class GlobalClientOptions
    {
        private static readonly GlobalClientOptions instance = new GlobalClientOptions();
        private readonly ClientOptions options = new ClientOptions();

        public static GlobalClientOptions GetInstance()
        {
            return instance;
        }

        public ClientOptions GetOptions()
        {
            return options;
        }

        public class ClientOptions
        {
            public readonly AdvancedClientOptions AdvancedOptions = new AdvancedClientOptions();
        }

        public class AdvancedClientOptions
        {
            public EncryptionAlgorithm EncryptionAlgorithm { get; set; }
            public bool UseEncryption { get; set; }
            public bool UseCompression { get; set; }
            public int EncryptionKeySize { get; set; }
            public string EncryptionPassword { get; set; }
            public string DecryptionPassword { get; set; }
        }
    }
}
