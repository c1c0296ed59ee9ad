using System;
using System.Buffers.Binary;
using System.IO;

/// <summary>
/// Writes values one after another into a growing byte array, in network byte order
/// (big-endian), as DNReadBuffer reads them.
/// </summary>
public class DNWriteBuffer
{
	readonly MemoryStream stream = new MemoryStream();

	public void write(byte value)
	{
		stream.WriteByte(value);
	}

	public void write(byte[] bytes)
	{
		if (bytes != null)
		{
			stream.Write(bytes, 0, bytes.Length);
		}
	}

	public void writeShort(short value)
	{
		byte[] bytes = new byte[2];
		BinaryPrimitives.WriteInt16BigEndian(bytes, value);
		write(bytes);
	}

	public void writeInt(int value)
	{
		byte[] bytes = new byte[4];
		BinaryPrimitives.WriteInt32BigEndian(bytes, value);
		write(bytes);
	}

	public void writeLong(long value)
	{
		byte[] bytes = new byte[8];
		BinaryPrimitives.WriteInt64BigEndian(bytes, value);
		write(bytes);
	}

	public void writeFloat(float value)
	{
		byte[] bytes = new byte[4];
		BinaryPrimitives.WriteSingleBigEndian(bytes, value);
		write(bytes);
	}

	/// <summary>
	/// A copy of everything written so far.
	/// </summary>
	public byte[] getData()
	{
		return stream.ToArray();
	}
}
