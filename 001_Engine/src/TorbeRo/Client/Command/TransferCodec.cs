/*
 * Stores file content either unchanged or as a 41-byte header (magic, flag byte, salt, IV)
 * followed by AES text, and reads it back. Encode chooses the form from the encryption settings.
 * Decode chooses from the header alone, so files written under other options still decode. Both
 * paths end in Copy, which moves data in 64 KiB chunks and reports each chunk to the Bandwidth
 * limit.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.Options;

namespace TorbeRo.Client.Command
{
    /// <summary>
    /// Stored form of an encrypted file: the 8 bytes of Magic, a flags byte (1 = compressed), a
    /// 16-byte salt and a 16-byte IV, then the AES (CBC) text of the (gzipped) content, with the
    /// key derived from the password and salt (PBKDF2). Files without Magic are stored as they are.
    /// </summary>
    internal static class TransferCodec
    {
        /// <summary>
        /// Eight bytes; Decode compares a stream's first eight bytes with them to tell encrypted
        /// files from plain ones.
        /// </summary>
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("TBXENC1\0");

        public static void Encode(Stream input, Stream output, EncryptionSettings encryption, Bandwidth limit)
        {
            // No header is written on this path, so Decode later finds no magic and copies the
            // content back as is.
            if (!encryption.UseEncryption || string.IsNullOrEmpty(encryption.Password))
            {
                Copy(input, output, limit);
                return;
            }
            // Taken from the global options at encode time and kept in the flag byte, so decoding
            // follows the file, not the current setting.
            bool compress = GlobalClientOptions.GetInstance().GetOptions().AdvancedOptions.UseCompression;
            byte[] salt = Random(16);
            using (Aes aes = CreateAes(encryption, salt))
            {
                output.Write(Magic, 0, Magic.Length);
                output.WriteByte(compress ? (byte)1 : (byte)0);
                output.Write(salt, 0, salt.Length);
                output.Write(aes.IV, 0, aes.IV.Length);
                // The header is written before this wraps output, so it stays plain; disposing the
                // CryptoStream writes the last padded block.
                using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    if (compress)
                    {
                        // leaveOpen lets the GZip stream write its trailer into the still-open
                        // CryptoStream, which then finishes the cipher text.
                        using (GZipStream zip = new GZipStream(crypto, CompressionMode.Compress, true))
                            Copy(input, zip, limit);
                    }
                    else
                        Copy(input, crypto, limit);
                }
            }
        }

        public static void Decode(Stream input, Stream output, EncryptionSettings encryption, Bandwidth limit)
        {
            byte[] head = new byte[Magic.Length];
            int read = Fill(input, head);
            // A short or different start means a plain file: the bytes already read are written
            // first, so a 5-byte file comes back as those same 5 bytes.
            if (read < head.Length || !Same(head, Magic))
            {
                output.Write(head, 0, read);
                Copy(input, output, limit);
                return;
            }
            if (string.IsNullOrEmpty(encryption.Password))
                throw new CryptographicException("The file is encrypted and no encryption password is set.");
            int flags = input.ReadByte();
            byte[] salt = new byte[16];
            byte[] iv = new byte[16];
            // ReadByte gives -1 at end of stream, and a short salt or IV likewise means a cut-off
            // header.
            if (flags < 0 || Fill(input, salt) < 16 || Fill(input, iv) < 16)
                throw new CryptographicException("The encrypted file is damaged.");
            using (Aes aes = CreateAes(encryption, salt))
            using (CryptoStream crypto = new CryptoStream(input, aes.CreateDecryptor(aes.Key, iv), CryptoStreamMode.Read))
            {
                if ((flags & 1) != 0)
                {
                    using (GZipStream zip = new GZipStream(crypto, CompressionMode.Decompress))
                        Copy(zip, output, limit);
                }
                else
                    Copy(crypto, output, limit);
            }
        }

        private static Aes CreateAes(EncryptionSettings encryption, byte[] salt)
        {
            Aes aes = Aes.Create();
            // Zero or less falls back to 256 bits; the derived key is bits/8 bytes, e.g. 256 gives
            // 32 and 128 gives 16.
            int keySize = encryption.KeySize > 0 ? encryption.KeySize : 256;
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(encryption.Password, salt, 10000))
                aes.Key = derive.GetBytes(keySize / 8);
            return aes;
        }

        private static void Copy(Stream input, Stream output, Bandwidth limit)
        {
            byte[] buffer = new byte[64 * 1024];
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
                limit.Throttle(read);
            }
        }

        private static int Fill(Stream input, byte[] buffer)
        {
            int total = 0, read;
            // Read may return fewer bytes than asked, so this loops; the total comes up short only
            // when the stream ends first.
            while (total < buffer.Length && (read = input.Read(buffer, total, buffer.Length - total)) > 0)
                total += read;
            return total;
        }

        private static bool Same(byte[] a, byte[] b)
        {
            for (int i = 0; i < a.Length; i++)
                if (a[i] != b[i])
                    return false;
            return true;
        }

        private static byte[] Random(int length)
        {
            byte[] bytes = new byte[length];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            return bytes;
        }
    }
}
