/// <summary>
/// Adds to each data character the key character at the same position, cycling back through the
/// key; Decrypt subtracts them instead. For example, 'a' (97) with key 'b' (98) gives 195. The char
/// cast wraps at 65536 both ways, so Decrypt undoes Encrypt, and an empty key throws on non-empty
/// data.
/// </summary>
public static class RC4
{
	/// <summary>
	/// Encrypt a string and return the encrypted string
	/// </summary>
	/// <param name="key">the encryption key</param>
	/// <param name="data">the string to encrypt</param>
	/// <returns>the encrypted result</returns>
	public static string Encrypt(string key, string data)
	{
		int index = 0;
		string result = string.Empty;

		for (int i = 0; i < data.Length; i++)
		{
			char c = (char)(data[i] + key[index]);
			result += c;

			++index;
			if (index >= key.Length)
			{
				index = 0;
			}
		}
		return result;
	}


	public static string Decrypt(string key, string data)
	{
		int index = 0;
		string result = string.Empty;

		for (int i = 0; i < data.Length; i++)
		{
			char c = (char)(data[i] - key[index]);
			result += c;

			++index;
			if (index >= key.Length)
			{
				index = 0;
			}
		}
		return result;
	}
}
