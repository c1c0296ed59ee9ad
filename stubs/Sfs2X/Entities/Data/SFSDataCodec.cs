// Part of the SmartFox client replacement: the binary form of SFSObject/SFSArray (a type byte
// before every value, big-endian numbers, int counts and lengths, UTF-8 strings) and the readable
// dump behind GetDump.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
	internal static class SFSDataCodec
	{
		// ---- checks ----

		private static readonly Dictionary<SFSDataType, Type> clrTypes = new Dictionary<SFSDataType, Type>
		{
			{ SFSDataType.BOOL, typeof(bool) },
			{ SFSDataType.BYTE, typeof(byte) },
			{ SFSDataType.SHORT, typeof(short) },
			{ SFSDataType.INT, typeof(int) },
			{ SFSDataType.LONG, typeof(long) },
			{ SFSDataType.FLOAT, typeof(float) },
			{ SFSDataType.DOUBLE, typeof(double) },
			{ SFSDataType.UTF_STRING, typeof(string) },
			{ SFSDataType.TEXT, typeof(string) },
			{ SFSDataType.BOOL_ARRAY, typeof(bool[]) },
			{ SFSDataType.BYTE_ARRAY, typeof(ByteArray) },
			{ SFSDataType.SHORT_ARRAY, typeof(short[]) },
			{ SFSDataType.INT_ARRAY, typeof(int[]) },
			{ SFSDataType.LONG_ARRAY, typeof(long[]) },
			{ SFSDataType.FLOAT_ARRAY, typeof(float[]) },
			{ SFSDataType.DOUBLE_ARRAY, typeof(double[]) },
			{ SFSDataType.UTF_STRING_ARRAY, typeof(string[]) },
			{ SFSDataType.SFS_ARRAY, typeof(ISFSArray) },
			{ SFSDataType.SFS_OBJECT, typeof(ISFSObject) },
		};

		/// <summary>Throws unless the wrapper's value matches its type tag.</summary>
		public static void CheckWrapper(SFSDataWrapper w)
		{
			if (w == null)
			{
				throw new ArgumentNullException("w");
			}
			SFSDataType type = (SFSDataType)w.Type;
			if (type == SFSDataType.NULL)
			{
				return;
			}
			Type clr;
			if (!clrTypes.TryGetValue(type, out clr))
			{
				throw new ArgumentException("Unknown SFS data type " + w.Type);
			}
			if (w.Data != null && !clr.IsInstanceOfType(w.Data))
			{
				throw new ArgumentException("A " + type + " cannot hold a " + w.Data.GetType().Name);
			}
		}

		// ---- binary form ----

		public static void WriteObject(ByteArray ba, ISFSObject obj)
		{
			string[] keys = obj.GetKeys();
			ba.WriteByte((byte)SFSDataType.SFS_OBJECT);
			// The key count is written as an int, where SmartFox's own binary form writes a short,
			// so these bytes do not follow SmartFox's layout.
			ba.WriteInt(keys.Length);
			foreach (string key in keys)
			{
				ba.WriteUTF(key);
				writeValue(ba, obj.GetData(key));
			}
		}

		public static void WriteArray(ByteArray ba, ISFSArray arr)
		{
			int count = arr.Size();
			ba.WriteByte((byte)SFSDataType.SFS_ARRAY);
			// The element count is written as an int here; SmartFox writes a short.
			ba.WriteInt(count);
			for (int i = 0; i < count; i++)
			{
				writeValue(ba, arr.GetWrappedElementAt(i));
			}
		}

		private static void writeString(ByteArray ba, string s)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(s);
			// This gives an int length prefix to UTF_STRING, TEXT and string array elements alike,
			// where SmartFox gives UTF_STRING and string array elements a short length and only
			// TEXT an int.
			ba.WriteInt(bytes.Length);
			ba.WriteBytes(bytes);
		}

		private static void writeValue(ByteArray ba, SFSDataWrapper w)
		{
			SFSDataType type = (SFSDataType)w.Type;
			object v = w.Data;
			if (v == null || type == SFSDataType.NULL)
			{
				ba.WriteByte((byte)SFSDataType.NULL);
				return;
			}
			if (type == SFSDataType.SFS_OBJECT)
			{
				WriteObject(ba, (ISFSObject)v);
				return;
			}
			if (type == SFSDataType.SFS_ARRAY)
			{
				WriteArray(ba, (ISFSArray)v);
				return;
			}
			ba.WriteByte((byte)type);
			switch (type)
			{
				case SFSDataType.BOOL: ba.WriteBool((bool)v); break;
				case SFSDataType.BYTE: ba.WriteByte((byte)v); break;
				case SFSDataType.SHORT: ba.WriteShort((short)v); break;
				case SFSDataType.INT: ba.WriteInt((int)v); break;
				case SFSDataType.LONG: ba.WriteLong((long)v); break;
				case SFSDataType.FLOAT: ba.WriteFloat((float)v); break;
				case SFSDataType.DOUBLE: ba.WriteDouble((double)v); break;
				case SFSDataType.UTF_STRING:
				case SFSDataType.TEXT:
					writeString(ba, (string)v);
					break;
				case SFSDataType.BYTE_ARRAY:
					{
						byte[] bytes = ((ByteArray)v).Bytes;
						ba.WriteInt(bytes.Length);
						ba.WriteBytes(bytes);
						break;
					}
				case SFSDataType.BOOL_ARRAY:
					{
						bool[] a = (bool[])v;
						// Typed arrays other than byte arrays also get an int count here, where
						// SmartFox writes a short count.
						ba.WriteInt(a.Length);
						foreach (bool x in a) ba.WriteBool(x);
						break;
					}
				case SFSDataType.SHORT_ARRAY:
					{
						short[] a = (short[])v;
						ba.WriteInt(a.Length);
						foreach (short x in a) ba.WriteShort(x);
						break;
					}
				case SFSDataType.INT_ARRAY:
					{
						int[] a = (int[])v;
						ba.WriteInt(a.Length);
						foreach (int x in a) ba.WriteInt(x);
						break;
					}
				case SFSDataType.LONG_ARRAY:
					{
						long[] a = (long[])v;
						ba.WriteInt(a.Length);
						foreach (long x in a) ba.WriteLong(x);
						break;
					}
				case SFSDataType.FLOAT_ARRAY:
					{
						float[] a = (float[])v;
						ba.WriteInt(a.Length);
						foreach (float x in a) ba.WriteFloat(x);
						break;
					}
				case SFSDataType.DOUBLE_ARRAY:
					{
						double[] a = (double[])v;
						ba.WriteInt(a.Length);
						foreach (double x in a) ba.WriteDouble(x);
						break;
					}
				case SFSDataType.UTF_STRING_ARRAY:
					{
						string[] a = (string[])v;
						ba.WriteInt(a.Length);
						foreach (string x in a) writeString(ba, x ?? string.Empty);
						break;
					}
				default:
					throw new InvalidOperationException("Cannot write SFS data type " + type);
			}
		}

		public static SFSObject ReadObject(ByteArray ba)
		{
			ba.Position = 0;
			SFSDataType type = (SFSDataType)ba.ReadByte();
			if (type != SFSDataType.SFS_OBJECT)
			{
				throw new FormatException("Binary data is a " + type + ", not an SFS_OBJECT");
			}
			return readObjectBody(ba);
		}

		private static int readCount(ByteArray ba, int unit)
		{
			int count = ba.ReadInt();
			if (count < 0 || (long)count * unit > ba.BytesAvailable)
			{
				throw new FormatException("Bad count " + count + " with " + ba.BytesAvailable + " bytes left");
			}
			return count;
		}

		private static string readString(ByteArray ba)
		{
			int count = readCount(ba, 1);
			return Encoding.UTF8.GetString(ba.ReadBytes(count));
		}

		private static SFSObject readObjectBody(ByteArray ba)
		{
			SFSObject obj = new SFSObject();
			int count = readCount(ba, 3);
			for (int i = 0; i < count; i++)
			{
				string key = ba.ReadUTF();
				obj.Put(key, readValue(ba));
			}
			return obj;
		}

		private static SFSArray readArrayBody(ByteArray ba)
		{
			SFSArray arr = new SFSArray();
			int count = readCount(ba, 1);
			for (int i = 0; i < count; i++)
			{
				arr.Add(readValue(ba));
			}
			return arr;
		}

		private static SFSDataWrapper readValue(ByteArray ba)
		{
			SFSDataType type = (SFSDataType)ba.ReadByte();
			object v;
			switch (type)
			{
				case SFSDataType.NULL: v = null; break;
				case SFSDataType.BOOL: v = ba.ReadBool(); break;
				case SFSDataType.BYTE: v = ba.ReadByte(); break;
				case SFSDataType.SHORT: v = ba.ReadShort(); break;
				case SFSDataType.INT: v = ba.ReadInt(); break;
				case SFSDataType.LONG: v = ba.ReadLong(); break;
				case SFSDataType.FLOAT: v = ba.ReadFloat(); break;
				case SFSDataType.DOUBLE: v = ba.ReadDouble(); break;
				case SFSDataType.UTF_STRING:
				case SFSDataType.TEXT:
					v = readString(ba);
					break;
				case SFSDataType.BYTE_ARRAY:
					v = new ByteArray(ba.ReadBytes(readCount(ba, 1)));
					break;
				case SFSDataType.BOOL_ARRAY:
					{
						bool[] a = new bool[readCount(ba, 1)];
						for (int i = 0; i < a.Length; i++) a[i] = ba.ReadBool();
						v = a;
						break;
					}
				case SFSDataType.SHORT_ARRAY:
					{
						short[] a = new short[readCount(ba, 2)];
						for (int i = 0; i < a.Length; i++) a[i] = ba.ReadShort();
						v = a;
						break;
					}
				case SFSDataType.INT_ARRAY:
					{
						int[] a = new int[readCount(ba, 4)];
						for (int i = 0; i < a.Length; i++) a[i] = ba.ReadInt();
						v = a;
						break;
					}
				case SFSDataType.LONG_ARRAY:
					{
						long[] a = new long[readCount(ba, 8)];
						for (int i = 0; i < a.Length; i++) a[i] = ba.ReadLong();
						v = a;
						break;
					}
				case SFSDataType.FLOAT_ARRAY:
					{
						float[] a = new float[readCount(ba, 4)];
						for (int i = 0; i < a.Length; i++) a[i] = ba.ReadFloat();
						v = a;
						break;
					}
				case SFSDataType.DOUBLE_ARRAY:
					{
						double[] a = new double[readCount(ba, 8)];
						for (int i = 0; i < a.Length; i++) a[i] = ba.ReadDouble();
						v = a;
						break;
					}
				case SFSDataType.UTF_STRING_ARRAY:
					{
						string[] a = new string[readCount(ba, 4)];
						for (int i = 0; i < a.Length; i++) a[i] = readString(ba);
						v = a;
						break;
					}
				case SFSDataType.SFS_OBJECT: v = readObjectBody(ba); break;
				case SFSDataType.SFS_ARRAY: v = readArrayBody(ba); break;
				default:
					throw new FormatException("Unknown SFS data type " + (int)type + " at " + (ba.Position - 1));
			}
			return new SFSDataWrapper(type, v);
		}

		// ---- readable dump ----

		public static string Dump(ISFSObject obj, bool format)
		{
			StringBuilder sb = new StringBuilder();
			dumpObject(sb, obj, format, 0);
			return sb.ToString();
		}

		public static string Dump(ISFSArray arr, bool format)
		{
			StringBuilder sb = new StringBuilder();
			dumpArray(sb, arr, format, 0);
			return sb.ToString();
		}

		private static void newLine(StringBuilder sb, int depth)
		{
			sb.Append('\n');
			sb.Append('\t', depth);
		}

		private static void dumpObject(StringBuilder sb, ISFSObject obj, bool format, int depth)
		{
			string[] keys = obj.GetKeys();
			sb.Append('{');
			for (int i = 0; i < keys.Length; i++)
			{
				if (format) newLine(sb, depth + 1);
				else if (i > 0) sb.Append(", ");
				dumpEntry(sb, keys[i] + ": ", obj.GetData(keys[i]), format, depth + 1);
			}
			if (format && keys.Length > 0) newLine(sb, depth);
			sb.Append('}');
		}

		private static void dumpArray(StringBuilder sb, ISFSArray arr, bool format, int depth)
		{
			int count = arr.Size();
			sb.Append('[');
			for (int i = 0; i < count; i++)
			{
				if (format) newLine(sb, depth + 1);
				else if (i > 0) sb.Append(", ");
				dumpEntry(sb, string.Empty, arr.GetWrappedElementAt(i), format, depth + 1);
			}
			if (format && count > 0) newLine(sb, depth);
			sb.Append(']');
		}

		private static void dumpEntry(StringBuilder sb, string label, SFSDataWrapper w, bool format, int depth)
		{
			SFSDataType type = (SFSDataType)w.Type;
			sb.Append('(').Append(type.ToString().ToLowerInvariant()).Append(") ").Append(label);
			object v = w.Data;
			if (v == null)
			{
				sb.Append("null");
			}
			else if (type == SFSDataType.SFS_OBJECT)
			{
				dumpObject(sb, (ISFSObject)v, format, depth);
			}
			else if (type == SFSDataType.SFS_ARRAY)
			{
				dumpArray(sb, (ISFSArray)v, format, depth);
			}
			else
			{
				sb.Append(valueText(type, v));
			}
		}

		private static string valueText(SFSDataType type, object v)
		{
			switch (type)
			{
				case SFSDataType.BOOL:
					return (bool)v ? "true" : "false";
				case SFSDataType.BOOL_ARRAY:
					return "[" + string.Join(", ", Array.ConvertAll((bool[])v, x => x ? "true" : "false")) + "]";
				case SFSDataType.FLOAT:
					return ((float)v).ToString("R", CultureInfo.InvariantCulture);
				case SFSDataType.DOUBLE:
					return ((double)v).ToString("R", CultureInfo.InvariantCulture);
				case SFSDataType.UTF_STRING:
				case SFSDataType.TEXT:
					return (string)v;
				case SFSDataType.BYTE_ARRAY:
					{
						byte[] bytes = ((ByteArray)v).Bytes;
						return "[" + bytes.Length + " bytes" + (bytes.Length > 0 ? ": " + BitConverter.ToString(bytes).Replace('-', ' ') : string.Empty) + "]";
					}
				case SFSDataType.UTF_STRING_ARRAY:
					{
						List<string> parts = new List<string>();
						foreach (string s in (string[])v) parts.Add(s == null ? "null" : "\"" + s + "\"");
						return "[" + string.Join(", ", parts) + "]";
					}
				default:
					if (v is Array)
					{
						List<string> parts = new List<string>();
						foreach (object x in (Array)v) parts.Add(Convert.ToString(x, CultureInfo.InvariantCulture));
						return "[" + string.Join(", ", parts) + "]";
					}
					return Convert.ToString(v, CultureInfo.InvariantCulture);
			}
		}
	}
}
