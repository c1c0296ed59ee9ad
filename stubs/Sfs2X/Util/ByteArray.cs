// Replacement for the SmartFox client's ByteArray: a growable byte buffer with a read/write
// position and big-endian reads and writes of the primitive types.
using System;
using System.Text;

namespace Sfs2X.Util
{
	public class ByteArray
	{
		private byte[] buffer;
		private int length;
		private int position;

		public ByteArray()
		{
			buffer = new byte[16];
		}

		public ByteArray(byte[] data)
		{
			buffer = data == null ? new byte[16] : (byte[])data.Clone();
			length = data == null ? 0 : data.Length;
		}

		/// <summary>A copy of the content, Length bytes long. Setting it replaces the content and rewinds.</summary>
		public byte[] Bytes
		{
			get
			{
				byte[] copy = new byte[length];
				Buffer.BlockCopy(buffer, 0, copy, 0, length);
				return copy;
			}
			set
			{
				buffer = value == null ? new byte[16] : (byte[])value.Clone();
				length = value == null ? 0 : value.Length;
				position = 0;
			}
		}

		public int Length
		{
			get { return length; }
		}

		public int Position
		{
			get { return position; }
			set
			{
				if (value < 0 || value > length)
				{
					throw new ArgumentOutOfRangeException("value", "Position " + value + " is outside 0.." + length);
				}
				position = value;
			}
		}

		public int BytesAvailable
		{
			get { return length - position; }
		}

		// ---- writes ----

		private void ensure(int count)
		{
			int needed = position + count;
			if (needed > buffer.Length)
			{
				int size = Math.Max(buffer.Length * 2, needed);
				Array.Resize(ref buffer, size);
			}
		}

		private void advanceWrite(int count)
		{
			position += count;
			if (position > length)
			{
				length = position;
			}
		}

		public void WriteByte(byte b)
		{
			ensure(1);
			buffer[position] = b;
			advanceWrite(1);
		}

		public void WriteBytes(byte[] data)
		{
			WriteBytes(data, 0, data.Length);
		}

		public void WriteBytes(byte[] data, int offset, int count)
		{
			ensure(count);
			Buffer.BlockCopy(data, offset, buffer, position, count);
			advanceWrite(count);
		}

		public void WriteBool(bool b)
		{
			WriteByte(b ? (byte)1 : (byte)0);
		}

		public void WriteShort(short s)
		{
			WriteByte((byte)(s >> 8));
			WriteByte((byte)s);
		}

		public void WriteUShort(ushort s)
		{
			WriteShort((short)s);
		}

		public void WriteInt(int i)
		{
			WriteByte((byte)(i >> 24));
			WriteByte((byte)(i >> 16));
			WriteByte((byte)(i >> 8));
			WriteByte((byte)i);
		}

		public void WriteLong(long l)
		{
			WriteInt((int)(l >> 32));
			WriteInt((int)l);
		}

		public void WriteFloat(float f)
		{
			WriteInt(BitConverter.SingleToInt32Bits(f));
		}

		public void WriteDouble(double d)
		{
			WriteLong(BitConverter.DoubleToInt64Bits(d));
		}

		/// <summary>An unsigned 16-bit byte count, then the UTF-8 bytes.</summary>
		public void WriteUTF(string str)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(str ?? string.Empty);
			if (bytes.Length > ushort.MaxValue)
			{
				throw new ArgumentException("String too long for WriteUTF: " + bytes.Length + " bytes");
			}
			WriteUShort((ushort)bytes.Length);
			WriteBytes(bytes);
		}

		// ---- reads ----

		private void need(int count)
		{
			if (position + count > length)
			{
				throw new IndexOutOfRangeException("Read of " + count + " bytes at " + position + " passes the end (" + length + ")");
			}
		}

		public byte ReadByte()
		{
			need(1);
			return buffer[position++];
		}

		public byte[] ReadBytes(int count)
		{
			need(count);
			byte[] data = new byte[count];
			Buffer.BlockCopy(buffer, position, data, 0, count);
			position += count;
			return data;
		}

		public bool ReadBool()
		{
			return ReadByte() != 0;
		}

		public short ReadShort()
		{
			need(2);
			short s = (short)((buffer[position] << 8) | buffer[position + 1]);
			position += 2;
			return s;
		}

		public ushort ReadUShort()
		{
			return (ushort)ReadShort();
		}

		public int ReadInt()
		{
			need(4);
			int i = (buffer[position] << 24) | (buffer[position + 1] << 16) | (buffer[position + 2] << 8) | buffer[position + 3];
			position += 4;
			return i;
		}

		public long ReadLong()
		{
			long high = (uint)ReadInt();
			long low = (uint)ReadInt();
			return (high << 32) | low;
		}

		public float ReadFloat()
		{
			return BitConverter.Int32BitsToSingle(ReadInt());
		}

		public double ReadDouble()
		{
			return BitConverter.Int64BitsToDouble(ReadLong());
		}

		public string ReadUTF()
		{
			int count = ReadUShort();
			return Encoding.UTF8.GetString(ReadBytes(count));
		}
	}
}
