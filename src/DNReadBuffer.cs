using System;
using System.Buffers.Binary;

/// <summary>
/// Reads values one after another from a byte array, in network byte order (big-endian), the
/// order DNWriteBuffer writes them and the server's byte arrays use. Reading past the end throws.
/// </summary>
public class DNReadBuffer : IDisposable
{
	byte[] data;
	int position;

	public DNReadBuffer(byte[] data)
	{
		this.data = data ?? new byte[0];
		position = 0;
	}

	public int Position
	{
		get { return position; }
	}

	public int Remaining
	{
		get { return data == null ? 0 : data.Length - position; }
	}

	public byte Get()
	{
		return take(1)[position - 1];
	}

	public byte[] Get(int length)
	{
		if (length < 0)
		{
			throw new ArgumentOutOfRangeException("length");
		}
		byte[] bytes = new byte[length];
		Array.Copy(take(length), position - length, bytes, 0, length);
		return bytes;
	}

	public short GetShort()
	{
		take(2);
		return BinaryPrimitives.ReadInt16BigEndian(new ReadOnlySpan<byte>(data, position - 2, 2));
	}

	public int GetInt()
	{
		take(4);
		return BinaryPrimitives.ReadInt32BigEndian(new ReadOnlySpan<byte>(data, position - 4, 4));
	}

	public long GetLong()
	{
		take(8);
		return BinaryPrimitives.ReadInt64BigEndian(new ReadOnlySpan<byte>(data, position - 8, 8));
	}

	public float GetFloat()
	{
		take(4);
		return BinaryPrimitives.ReadSingleBigEndian(new ReadOnlySpan<byte>(data, position - 4, 4));
	}

	public void Dispose()
	{
		data = null;
		position = 0;
	}

	/// <summary>
	/// Moves past length bytes and returns the array they are in.
	/// </summary>
	byte[] take(int length)
	{
		if (data == null)
		{
			throw new ObjectDisposedException("DNReadBuffer");
		}
		if (position + length > data.Length)
		{
			throw new IndexOutOfRangeException("Read past the end of the buffer");
		}
		position += length;
		return data;
	}
}
