// Replacement for NGUI's ByteReader: reads a text asset's bytes line by line as UTF-8.
using System.Text;
using UnityEngine;

public class ByteReader
{
	readonly byte[] mBuffer;
	int mOffset = 0;

	public ByteReader(byte[] bytes)
	{
		mBuffer = bytes;
		// A UTF-8 byte order mark is not part of the first line.
		if (mBuffer != null && mBuffer.Length >= 3 && mBuffer[0] == 0xEF && mBuffer[1] == 0xBB && mBuffer[2] == 0xBF) mOffset = 3;
	}

	public ByteReader(TextAsset asset) : this(asset != null ? asset.bytes : null) { }

	public bool canRead { get { return mBuffer != null && mOffset < mBuffer.Length; } }

	public string ReadLine() { return ReadLine(true); }

	/// <summary>The next line without its line break; null when nothing is left.</summary>
	public string ReadLine(bool skipEmptyLines)
	{
		while (canRead)
		{
			int end = mOffset;
			while (end < mBuffer.Length && mBuffer[end] != (byte)'\n') end++;
			int length = end - mOffset;
			if (length > 0 && mBuffer[end - 1] == (byte)'\r') length--;
			string line = Encoding.UTF8.GetString(mBuffer, mOffset, length);
			mOffset = end + 1;
			if (skipEmptyLines && line.Trim().Length == 0) continue;
			return line;
		}
		return null;
	}
}
