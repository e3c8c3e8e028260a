/*
 * Hashes strings to uppercase hex MD5 and converts strings to and from UTF-8 Base64.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public class TextEncoding
{
    public static string ComputeMd5Hex(string value)
    {
        // Encoding.Unicode is UTF-16LE, so these hashes differ from MD5 taken over UTF-8 bytes.
        var bytes = Encoding.Unicode.GetBytes(value);
        using (var md5 = MD5.Create())
        {
            var hash = md5.ComputeHash(bytes);
            // The dashed uppercase byte pairs become 32 plain hex characters.
            return BitConverter.ToString(hash).Replace("-", string.Empty);
        }
    }

	public static string EncodeBase64(string value)
	{
		var bytes = Encoding.UTF8.GetBytes(value);
		return Convert.ToBase64String(bytes);
	}

	public static string DecodeBase64(string encodedData)
	{
		// Input that is not valid Base64 throws FormatException.
		var encodedDataAsBytes = Convert.FromBase64String(encodedData);
		return Encoding.UTF8.GetString(encodedDataAsBytes);
	}
}
