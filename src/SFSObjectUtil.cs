/*
 * Moves data between SmartFoxServer objects or byte arrays and plain objects by reflecting over
 * their public fields. The Get helpers read one typed value and return a default for a null object
 * or a missing key. The set and get pairs copy every byte, short, int, string, float or long
 * field, either under keys or as a packed byte stream. Writer and reader both walk GetFields in
 * order, so they agree only while the class's public fields match on both sides.
 */
using System;
using System.Text;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine;

public class SFSObjectUtil
{
	/// <summary>
	/// UTF-8, set by the static constructor and used to decode strings read from byte arrays;
	/// writing uses Encoding.UTF8 directly, which matches.
	/// </summary>
	private static Encoding encoding;

	/// <summary>
	/// False for a null object as well as a missing key, so the Get helpers below never touch a
	/// null object.
	/// </summary>
	private static bool continsKey(ISFSObject obj, string key)
	{
		return obj != null && obj.ContainsKey(key);
	}

	public static byte GetByte(ISFSObject obj, string key)
	{
		if (continsKey(obj, key))
		{
			return obj.GetByte(key);
		}
		// A missing key or null object yields 0, which cannot be told apart from a real 0 value.
		return 0;
	}

	public static short GetShort(ISFSObject obj, string key)
	{
		if (continsKey(obj, key))
		{
			return obj.GetShort(key);
		}
		return 0;
	}

	public static int GetInt(ISFSObject obj, string key)
	{
		return (!continsKey(obj, key)) ? 0 : obj.GetInt(key);
	}

	public static long GetLong(ISFSObject obj, string key)
	{
		return (!continsKey(obj, key)) ? 0 : obj.GetLong(key);
	}

	public static float GetFloat(ISFSObject obj, string key)
	{
		return (!continsKey(obj, key)) ? 0f : obj.GetFloat(key);
	}

	public static string GetString(ISFSObject obj, string key)
	{
		// A missing key yields an empty string, not null; GetByteArray below yields null instead.
		return (!continsKey(obj, key)) ? string.Empty : obj.GetUtfString(key);
	}

	public static ByteArray GetByteArray(ISFSObject obj, string key)
	{
		return (!continsKey(obj, key)) ? null : obj.GetByteArray(key);
	}

	/// <summary>
	/// Keys each field by its position as a string, "0", "1" and so on, matching
	/// setObjectDataToSFSObject; returns the same data instance filled in, or null when either
	/// argument is null.
	/// </summary>
	public static object setSFSObjectToObjectData(ISFSObject obj, object data)
	{
		if (data == null || obj == null)
		{
			return null;
		}
		Type type = data.GetType();
		System.Reflection.FieldInfo[] fields = type.GetFields();
		for (int i = 0; i < fields.Length; i++)
		{
			// Fields of other types are skipped but still use up a position: with a long, a double
			// and an int, the int is read from key "2".
			setObjectData(fields[i], i.ToString(), data, obj);
		}
		return data;
	}

	public static object setSFSObjectToObjectDataName(ISFSObject obj, object data)
	{
		if (data == null || obj == null)
		{
			return null;
		}
		Type type = data.GetType();
		System.Reflection.FieldInfo[] fields = type.GetFields();
		for (int i = 0; i < fields.Length; i++)
		{
			// Uses the field name as the key, so field order does not matter in this variant.
			setObjectData(fields[i], fields[i].Name, data, obj);
		}
		return data;
	}

	/// <summary>
	/// Reads straight from the object with no presence check; any exception, from the getter or
	/// from SetValue, is replaced by a generic one carrying only the method name.
	/// </summary>
	private static void setObjectData(System.Reflection.FieldInfo field, string index, object data, ISFSObject sfsObject)
	{
		try
		{
			if (field.FieldType == typeof(byte))
			{
				field.SetValue(data, sfsObject.GetByte(index));
			}
			else if (field.FieldType == typeof(short))
			{
				field.SetValue(data, sfsObject.GetShort(index));
			}
			else if (field.FieldType == typeof(int))
			{
				field.SetValue(data, sfsObject.GetInt(index));
			}
			else if (field.FieldType == typeof(string))
			{
				field.SetValue(data, sfsObject.GetUtfString(index));
			}
			else if (field.FieldType == typeof(float))
			{
				field.SetValue(data, sfsObject.GetFloat(index));
			}
			else if (field.FieldType == typeof(long))
			{
				field.SetValue(data, sfsObject.GetLong(index));
			}
		}
		catch (Exception)
		{
			throw new Exception("Exception!! setObjectData");
		}
	}

	/// <summary>
	/// Inverse of setSFSObjectToObjectData: writes each supported field into obj under its position
	/// key and returns the same obj.
	/// </summary>
	public static SFSObject setObjectDataToSFSObject(object data, SFSObject obj)
	{
		Type type = data.GetType();
		System.Reflection.FieldInfo[] fields = type.GetFields();
		for (int i = 0; i < fields.Length; i++)
		{
			setSFSObject(fields[i], i.ToString(), data, obj);
		}
		return obj;
	}

	private static void setSFSObject(System.Reflection.FieldInfo field, string index, object data, SFSObject obj)
	{
		try
		{
			if (field.FieldType == typeof(byte))
			{
				obj.PutByte(index, (byte)field.GetValue(data));
			}
			else if (field.FieldType == typeof(short))
			{
				obj.PutShort(index, (short)field.GetValue(data));
			}
			else if (field.FieldType == typeof(int))
			{
				obj.PutInt(index, (int)field.GetValue(data));
			}
			else if (field.FieldType == typeof(string))
			{
				obj.PutUtfString(index, (string)field.GetValue(data));
			}
			else if (field.FieldType == typeof(float))
			{
				obj.PutFloat(index, (float)field.GetValue(data));
			}
			else if (field.FieldType == typeof(long))
			{
				obj.PutLong(index, (long)field.GetValue(data));
			}
		}
		catch (Exception)
		{
			throw new Exception("Exception!! setSFSObject");
		}
	}

	/// <summary>
	/// Appends every supported field to the array as one packed stream, in GetFields order with no
	/// keys or field count, so the reader must use a class with the same field layout.
	/// </summary>
	public static ByteArray getObjectToByteArray(object data, ByteArray array)
	{
		if (data == null || array == null)
		{
			return null;
		}
		System.Reflection.FieldInfo[] fields = data.GetType().GetFields();
		DNWriteBuffer dNWriteBuffer = new DNWriteBuffer();
		for (int i = 0; i < fields.Length; i++)
		{
			setByteArray(fields[i], data, dNWriteBuffer);
		}
		array.WriteBytes(dNWriteBuffer.getData());
		return array;
	}

	private static void setByteArray(System.Reflection.FieldInfo field, object data, DNWriteBuffer buffer)
	{
		try
		{
			if (field.FieldType == typeof(byte))
			{
				buffer.write((byte)field.GetValue(data));
			}
			else if (field.FieldType == typeof(short))
			{
				buffer.writeShort((short)field.GetValue(data));
			}
			else if (field.FieldType == typeof(int))
			{
				buffer.writeInt((int)field.GetValue(data));
			}
			else if (field.FieldType == typeof(string))
			{
				// A null string is written as an empty one, a length of 0 followed by no bytes;
				// "é" is written as length 2 followed by its two UTF-8 bytes.
				string text = (string)field.GetValue(data) ?? string.Empty;
				buffer.writeInt(Encoding.UTF8.GetByteCount(text));
				buffer.write(Encoding.UTF8.GetBytes(text));
			}
			else if (field.FieldType == typeof(float))
			{
				buffer.writeFloat((float)field.GetValue(data));
			}
			else if (field.FieldType == typeof(long))
			{
				buffer.writeLong((long)field.GetValue(data));
			}
		}
		catch (Exception)
		{
			throw new Exception("Exception!! setByteArray");
		}
	}

	public static object getByteArrayToObject(ByteArray array, object data)
	{
		if (data == null || array == null)
		{
			return null;
		}
		Type type = data.GetType();
		System.Reflection.FieldInfo[] fields = type.GetFields();
		// Reads from array.Bytes, consuming one value per supported field in the order
		// getObjectToByteArray wrote them.
		DNReadBuffer dNReadBuffer = new DNReadBuffer(array.Bytes);
		for (int i = 0; i < fields.Length; i++)
		{
			setObjectData(fields[i], dNReadBuffer, data);
		}
		dNReadBuffer.Dispose();
		return data;
	}

	private static void setObjectData(System.Reflection.FieldInfo field, DNReadBuffer buffer, object data)
	{
		try
		{
			if (field.FieldType == typeof(byte))
			{
				field.SetValue(data, buffer.Get());
			}
			else if (field.FieldType == typeof(short))
			{
				field.SetValue(data, buffer.GetShort());
			}
			else if (field.FieldType == typeof(int))
			{
				field.SetValue(data, buffer.GetInt());
			}
			else if (field.FieldType == typeof(string))
			{
				int @int = buffer.GetInt();
				// A zero length gives an empty string, so a null written by setByteArray comes
				// back as empty.
				if (@int == 0)
				{
					field.SetValue(data, string.Empty);
				}
				else
				{
					byte[] bytes = buffer.Get(@int);
					field.SetValue(data, encoding.GetString(bytes));
				}
			}
			else if (field.FieldType == typeof(float))
			{
				field.SetValue(data, buffer.GetFloat());
			}
			else if (field.FieldType == typeof(long))
			{
				field.SetValue(data, buffer.GetLong());
			}
		}
		catch (Exception)
		{
			throw new Exception("Exception!! setObjectData");
		}
	}

	/// <summary>
	/// Reads a count-prefixed list of one element type: an int count, then that many values, with
	/// each string carrying its own int length. The count must lie between 0 and the total byte
	/// length, or the method throws; elements of an unsupported type stay at their default, null or
	/// zero.
	/// </summary>
	public static Array getObject(ByteArray array, Type type)
	{
		DNReadBuffer dNReadBuffer = new DNReadBuffer(array.Bytes);
		int @int = dNReadBuffer.GetInt();
		if (@int < 0 || @int > array.Bytes.Length)
		{
			throw new Exception("Exception!! getObject");
		}
		Array array2 = Array.CreateInstance(type, @int);
		for (int i = 0; i < @int; i++)
		{
			if (type == typeof(byte))
			{
				array2.SetValue(dNReadBuffer.Get(), i);
			}
			else if (type == typeof(short))
			{
				array2.SetValue(dNReadBuffer.GetShort(), i);
			}
			else if (type == typeof(int))
			{
				array2.SetValue(dNReadBuffer.GetInt(), i);
			}
			else if (type == typeof(string))
			{
				int int2 = dNReadBuffer.GetInt();
				// Uses the same bound as the count: a length below 0 or above the whole buffer's
				// size throws before any bytes are read.
				if (int2 < 0 || int2 > array.Bytes.Length)
				{
					throw new Exception("Exception!! getObject");
				}
				if (int2 == 0)
				{
					array2.SetValue(string.Empty, i);
				}
				else
				{
					byte[] bytes = dNReadBuffer.Get(int2);
					array2.SetValue(encoding.GetString(bytes), i);
				}
			}
			else if (type == typeof(float))
			{
				array2.SetValue(dNReadBuffer.GetFloat(), i);
			}
			else if (type == typeof(long))
			{
				array2.SetValue(dNReadBuffer.GetLong(), i);
			}
		}
		return array2;
	}

	static SFSObjectUtil()
	{
		encoding = Encoding.UTF8;
	}
}
