/*
 * Holds the box's sync, bandwidth, startup and encryption settings, which XmlSerializer reads and
 * writes as XML: public fields and read/write properties become elements, while members marked
 * XmlIgnore are computed or plaintext views. Password fields keep only encrypted strings, and
 * their plaintext accessors go through Settings.Encrypt and Settings.Decrypt. The nested
 * encryption settings keep a current and a previous password and encryption flag. Callers can
 * detect a pending change, push either state into the shared GlobalClientOptions instance, and
 * then commit the change with SetPreviousEqCurrent.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using TorbeRo.Client.Options;
using TorbeRo.Base.Encryption;

namespace TorbeRo.Box.Engine {
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, Feature = "-rename")]
    public class CommonOptions {
        public string MBSEmail { get; set; }

        [XmlIgnore]
        public string MBSPassword {
            get {
                // Only the encrypted form is written to the settings file.
                return Settings.Decrypt(MBSPasswordEncrypted);
            }
            set {
                MBSPasswordEncrypted = Settings.Encrypt(value);
            }
        }

        public string MBSPasswordEncrypted { get; set; }

        /// <summary>
        /// In offline mode this is joined with Prefix to build WorkSystemFolder.
        /// </summary>
        public string MbsGuid = "";

        /// <summary>
        /// Not serialized: XmlSerializer builds objects through the default constructor, so a
        /// loaded instance keeps "BOX" unless code assigns another value.
        /// </summary>
        [XmlIgnore]
        public string Prefix = "BOX";


        [XmlIgnore]
        public string WorkSystemFolder {
            // In offline mode the folder is built from the two fields; for example, MbsGuid "g1"
            // with Prefix "BOX" gives "g1/BOX". Otherwise the fixed name ".BoxSync" is used and
            // neither field matters.
            get {
                if(FeatureGate.IsOfflineMode()) {
                    return MbsGuid + "/" + Prefix;
                }
                else {
                    return ".BoxSync";
                }
            }
        }

        /// <summary>
        /// Field initializers act as defaults when the XML has no matching element, because
        /// deserialization leaves such fields untouched.
        /// </summary>
        public ManualAuto SyncType = ManualAuto.auto;

        public DateProirity SyncDate;

        public YesNo UseSyncMarker;

        public YesNo DeleteToTrash;

        public long SyncPeriod = 30;

        public int PausedByMarker;

        public long UploadBandwidthLimit = 1000;

        public long DownloadBandwidthLimit = 1000;

        public bool UploadBandwidthLimitEnabled;

        public bool DownloadBandwidthLimitEnabled;

        /// <summary>
        /// The XmlElement attribute stores this under the element name PerformanceOptions, so
        /// renaming the property does not change the file format.
        /// </summary>
        [XmlElement("PerformanceOptions")]
        public PerformanceOptions Performance {
            get {
                return m_performance;
            }
            set {
                m_performance = value;
            }
        }

        [XmlElement("EncryptionSettings")]
        public CoEncryptionSettingsBox CoEncryption {
            get {
                return m_coencryption;
            }
            set {
                m_coencryption = value;
            }
        }

        /// <summary>
        /// Both backing fields start as new objects, so Performance and CoEncryption are non-null
        /// on a fresh or default-constructed instance.
        /// </summary>
        private PerformanceOptions m_performance = new PerformanceOptions();
        private CoEncryptionSettingsBox m_coencryption = new CoEncryptionSettingsBox();

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, Feature = "-rename", StripAfterObfuscation = false)]
        public class PerformanceOptions {
            public bool ShowBalloon { get; set; }
            public bool StartWithWindows { get; set; }
            public bool ShowOptionsAtStart { get; set; }

            public PerformanceOptions() {
                ShowBalloon = true;
                StartWithWindows = true;
                ShowOptionsAtStart = false;
            }
        }

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, Feature = "-rename", StripAfterObfuscation = false)]
        public class CoEncryptionSettingsBox {
            public bool UseEncryption { get; set; }
            public bool UseCompression;
            [XmlElement("Password")]
            public string EncryptedPassword;
            public bool UseEncryptionPrev { get; set; }
            [XmlElement("PasswordPrev")]
            public string EncryptedPasswordPrev;
            /// <summary>
            /// Get-only, so XmlSerializer does not write it; the algorithm and the key size below
            /// are fixed in code rather than read from settings.
            /// </summary>
            public EncryptionAlgorithm Algorithm {
                get {
                    return EncryptionAlgorithm.AES_256;
                }
            }
            public int KeySize {
                get {
                    return 256;
                }
            }

            [XmlIgnore]
            public string Password {
                get {
                    return Settings.Decrypt(EncryptedPassword);
                }
                set {
                    if(String.IsNullOrEmpty(value)) {
                        return;
                    }
                    if(Password != value) {
                        if(Settings.Decrypt(EncryptedPassword) != Settings.Decrypt(EncryptedPasswordPrev)) {
                            return; // we cannot change it
                        }

                        EncryptedPassword = Settings.Encrypt(value);
                    }
                }
            }

            [XmlIgnore]
            public string PasswordPrev {
                get {
                    return Settings.Decrypt(EncryptedPasswordPrev);
                }
                set {
                    EncryptedPasswordPrev = Settings.Encrypt(value);
                }
            }

            [XmlIgnore]
            public bool PasswordsHaveDifferences {
                get {
                    return UseEncryption && (Password != PasswordPrev && !String.IsNullOrEmpty(PasswordPrev));
                }
            }

            [XmlIgnore]
            public bool PasswordPrevIsEmpty {
                get {
                    return String.IsNullOrEmpty(PasswordPrev);
                }
            }

            [XmlIgnore]
            public bool PasswordsHaveDifferencesAndPrevIsEmpty {
                get {
                    return UseEncryption && (Password != PasswordPrev && String.IsNullOrEmpty(PasswordPrev));
                }
            }

            [XmlIgnore]
            public bool PasswordsAreEquivalent {
                get {
                    return UseEncryption && (Password == PasswordPrev);
                }
            }

            [XmlIgnore]
            public bool EncryptionTrigger {
                get {
                    return (UseEncryption != UseEncryptionPrev);
                }
            }


            /// <summary>
            /// Writes the current state into the shared AdvancedOptions. A null argument falls back
            /// to the stored flag; for example, (false, null) turns encryption off and takes
            /// UseCompression from this object. The same password is used for both encryption and
            /// decryption.
            /// </summary>
            public void SetGlobalFromCurrent(bool? encryption, bool? compression) {
                GlobalClientOptions.GetInstance().GetOptions().AdvancedOptions.EncryptionAlgorithm = Algorithm;
                GlobalClientOptions.GetInstance().GetOptions().AdvancedOptions.UseEncryption = encryption ?? UseEncryption;
                GlobalClientOptions.GetInstance().GetOptions().AdvancedOptions.UseCompression = compression ?? UseCompression;
                GlobalClientOptions.GetInstance().GetOptions().AdvancedOptions.EncryptionKeySize = KeySize;
                GlobalClientOptions.GetInstance().GetOptions().AdvancedOptions.EncryptionPassword = Password;
                GlobalClientOptions.GetInstance().GetOptions().AdvancedOptions.DecryptionPassword = Password;
            }

            /// <summary>
            /// Like SetGlobalFromCurrent, but uses the previous password and encryption flag.
            /// Compression still comes from UseCompression, because there is no previous
            /// compression flag.
            /// </summary>
            public void SetGlobalFromPrevious(bool? encryption, bool? compression) {
                GlobalClientOptions.GetInstance().GetOptions().AdvancedOptions.EncryptionAlgorithm = Algorithm;
                GlobalClientOptions.GetInstance().GetOptions().AdvancedOptions.UseEncryption = encryption ?? UseEncryptionPrev;
                GlobalClientOptions.GetInstance().GetOptions().AdvancedOptions.UseCompression = compression ?? UseCompression;
                GlobalClientOptions.GetInstance().GetOptions().AdvancedOptions.EncryptionKeySize = KeySize;
                GlobalClientOptions.GetInstance().GetOptions().AdvancedOptions.EncryptionPassword = PasswordPrev;
                GlobalClientOptions.GetInstance().GetOptions().AdvancedOptions.DecryptionPassword = PasswordPrev;
            }

            public void TemporaryGlobalOff() {
                GlobalClientOptions.GetInstance().GetOptions().AdvancedOptions.UseEncryption = false;
                GlobalClientOptions.GetInstance().GetOptions().AdvancedOptions.UseCompression = false;
            }

            /// <summary>
            /// Restores the flags from the current values, not from whatever TemporaryGlobalOff
            /// replaced. If SetGlobalFromPrevious was applied earlier, the previous encryption flag
            /// is not brought back.
            /// </summary>
            public void TemporaryGlobalOn() {
                GlobalClientOptions.GetInstance().GetOptions().AdvancedOptions.UseEncryption = UseEncryption;
                GlobalClientOptions.GetInstance().GetOptions().AdvancedOptions.UseCompression = UseCompression;
            }

            /// <summary>
            /// Commits a pending change. Afterwards EncryptionTrigger is false and the Password
            /// setter accepts a new value again.
            /// </summary>
            public void SetPreviousEqCurrent() {
                PasswordPrev = Password;
                UseEncryptionPrev = UseEncryption;
            }

            public CoEncryptionSettingsBox() {
            }
            /// <summary>
            /// Password is assigned before PasswordPrev, so the setter's guard compares against the
            /// still-unset previous value rather than against es.Password. When both is true, the
            /// pair then starts equal and no change is pending.
            /// </summary>
            public CoEncryptionSettingsBox(EncryptionSettings es, bool both) {
                Password = es.Password;
                UseEncryption = es.UseEncryption;

                if(both) {
                    PasswordPrev = es.Password;
                }
            }
            /// <summary>
            /// UseEncryptionPrev is not taken from esPrev and keeps its default of false.
            /// </summary>
            public CoEncryptionSettingsBox(EncryptionSettings es, EncryptionSettings esPrev) {
                Password = es.Password;
                UseEncryption = es.UseEncryption;
                PasswordPrev = esPrev.Password;
            }
        }
    }
}
