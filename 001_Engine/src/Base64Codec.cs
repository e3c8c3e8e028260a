using System;

public static class Base64Codec
{
	public static string Encode(byte[] data)
	{
		return Convert.ToBase64String(data);
	}

	public static byte[] Decode(string text)
	{
		return Convert.FromBase64String(text);
	}
}
