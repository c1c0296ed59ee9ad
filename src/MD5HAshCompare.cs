using System.Security.Cryptography;

public static class MD5HAshCompare
{
	/// <summary>
	/// Compares the MD5 digests of the two inputs, not the inputs themselves. Returns true only
	/// when every digest byte matches.
	/// </summary>
	public static bool EqulHash(byte[] sSourceData1, byte[] sSourceData2)
	{
		byte[] tmpHash1 = new MD5CryptoServiceProvider().ComputeHash(sSourceData1);
		byte[] tmpHash2 = new MD5CryptoServiceProvider().ComputeHash(sSourceData2);
		bool retValue = false;

		if (tmpHash2.Length == tmpHash1.Length)
		{
			int i = 0;
			for (; i < tmpHash2.Length; i++)
			{
				if (tmpHash2[i] != tmpHash1[i])
				{
					break;
				}
			}

			if (i == tmpHash2.Length)
			{
				retValue = true;
			}
		}

		return retValue;
	}

	/// <summary>
	/// string.Equals is ordinal and case-sensitive, so hash must be the digest's whole uppercase
	/// hex form.
	/// </summary>
	public static bool EqulHash(byte[] sSourceData1, string hash)
	{
		byte[] tmpHash1 = new MD5CryptoServiceProvider().ComputeHash(sSourceData1);

		return System.BitConverter.ToString(tmpHash1).Replace("-", string.Empty).Equals(hash);
	}

	public static string GetHash(byte[] sourceData)
	{
		byte[] tmpHash1 = new MD5CryptoServiceProvider().ComputeHash(sourceData);

		return ByteArrayToString(tmpHash1);
	}

	/// <summary>
	/// Leaves out the last byte. The hashes kept in PlayerPrefs (res_hash_ and the packaged
	/// tables') are in this form, so it stays.
	/// </summary>
	public static string ByteArrayToString(byte[] arrInput)
	{
		int i;
		// The capacity is only a starting size. The builder grows as two hex characters are
		// appended per byte.
		System.Text.StringBuilder sOutput = new System.Text.StringBuilder(arrInput.Length);
		for (i = 0; i < arrInput.Length - 1; i++)
		{
			sOutput.Append(arrInput[i].ToString("X2"));
		}
		return sOutput.ToString();
	}
}
