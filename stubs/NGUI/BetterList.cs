// Replacement for NGUI's BetterList: a growable array with a public buffer and size.
using System;
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T>
{
	/// <summary>The items; only the first <see cref="size"/> entries are in use.</summary>
	public T[] buffer;
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; i++) yield return buffer[i];
	}
	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

	void Grow()
	{
		T[] bigger = new T[buffer == null ? 32 : Math.Max(buffer.Length << 1, 32)];
		if (buffer != null && size > 0) Array.Copy(buffer, bigger, size);
		buffer = bigger;
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length) Grow();
		buffer[size++] = item;
	}

	public int IndexOf(T item)
	{
		if (buffer == null) return -1;
		EqualityComparer<T> eq = EqualityComparer<T>.Default;
		for (int i = 0; i < size; i++) if (eq.Equals(buffer[i], item)) return i;
		return -1;
	}

	public bool Contains(T item) { return IndexOf(item) >= 0; }

	public bool Remove(T item)
	{
		int index = IndexOf(item);
		if (index < 0) return false;
		RemoveAt(index);
		return true;
	}

	public void RemoveAt(int index)
	{
		if (buffer == null || index < 0 || index >= size) return;
		size--;
		Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	/// <summary>
	/// Gives a new array of the first size items and leaves buffer untouched; NGUI's ToArray
	/// instead trims buffer to size and returns that same array.
	/// </summary>
	public T[] ToArray()
	{
		T[] copy = new T[size];
		if (size > 0) Array.Copy(buffer, copy, size);
		return copy;
	}
}
