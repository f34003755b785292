/*
 * A last-in, first-out collection over a growable array, where index 0 is the bottom and size - 1
 * the top. Push, Pop, Clear and TrimExcess bump a version counter. The nested struct enumerator
 * copies that counter when it is created and checks it on every MoveNext, so changing the stack
 * during a foreach throws. Enumeration, ToArray and both copy methods all give items top first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

internal sealed class ModifierStack<T> : IEnumerable<T>, ICollection, IEnumerable
{
	private T[] array;
	private int size;
	private int version;
	private object syncRoot;

	public ModifierStack()
	{
		// A shared empty array, so the first Push grows the capacity from 0 to 4.
		array = EmptyArray<T>.Empty;
		size = 0;
		version = 0;
	}

	public ModifierStack(int capacity)
	{
		if (capacity < 0)
		{
			throw new ArgumentOutOfRangeException();
		}
		array = new T[capacity];
		size = 0;
		version = 0;
	}

	public ModifierStack(IEnumerable<T> collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException();
		}
		// This path copies in the source's order, so the source's last item ends on top: copying
		// [a, b, c] makes Pop return c first. Any other sequence is pushed one item at a time into
		// a starting capacity of 4, which gives the same order.
		ICollection<T> items = collection as ICollection<T>;
		if (items != null)
		{
			int count = items.Count;
			array = new T[count];
			items.CopyTo(array, 0);
			size = count;
			return;
		}
		size = 0;
		array = new T[4];
		using (IEnumerator<T> enumerator = collection.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Push(enumerator.Current);
			}
		}
	}

	public int Count
	{
		get
		{
			return size;
		}
	}

	bool ICollection.IsSynchronized
	{
		get
		{
			return false;
		}
	}

	object ICollection.SyncRoot
	{
		get
		{
			if (syncRoot == null)
			{
				// Only the first of several racing threads installs its object; the others read
				// the winner's.
				Interlocked.CompareExchange(ref syncRoot, new object(), null);
			}
			return syncRoot;
		}
	}

	public void Clear()
	{
		// Clears only the used slots, so removed items are no longer referenced; the capacity
		// stays the same.
		Array.Clear(array, 0, size);
		size = 0;
		version++;
	}

	public bool Contains(T item)
	{
		int index = size;
		EqualityComparer<T> comparer = EqualityComparer<T>.Default;
		// Scans from the top down and stops at the first match; a null item is matched by a
		// reference test, and other items by the default comparer.
		while (index-- > 0)
		{
			if ((object)item == null)
			{
				if ((object)array[index] == null)
				{
					return true;
				}
			}
			else if ((object)array[index] != null && comparer.Equals(array[index], item))
			{
				return true;
			}
		}
		return false;
	}

	public void CopyToReversed(T[] destination, int arrayIndex)
	{
		if (destination == null)
		{
			throw new ArgumentNullException(ResourceStringReader.DecodeString(1753703471));
		}
		if (arrayIndex < 0 || arrayIndex > destination.Length)
		{
			throw new ArgumentOutOfRangeException(ResourceStringReader.DecodeString(1753703634), ResourceStringReader.DecodeString(1753703621));
		}
		if (destination.Length - arrayIndex < size)
		{
			throw new ArgumentException(ResourceStringReader.DecodeString(1753703575));
		}
		// Copies bottom to top, then reverses in place, so a stack pushed 1, 2, 3 writes 3, 2, 1
		// starting at arrayIndex.
		Array.Copy(array, 0, destination, arrayIndex, size);
		Array.Reverse(destination, arrayIndex, size);
	}

	void ICollection.CopyTo(Array destination, int arrayIndex)
	{
		if (destination == null)
		{
			throw new ArgumentNullException();
		}
		if (destination.Rank != 1)
		{
			throw new ArgumentException();
		}
		if (destination.GetLowerBound(0) != 0)
		{
			throw new ArgumentException();
		}
		if (arrayIndex < 0 || arrayIndex > destination.Length)
		{
			throw new ArgumentOutOfRangeException();
		}
		if (destination.Length - arrayIndex < size)
		{
			throw new ArgumentException();
		}
		try
		{
			Array.Copy(array, 0, destination, arrayIndex, size);
			Array.Reverse(destination, arrayIndex, size);
		}
		catch (ArrayTypeMismatchException)
		{
			// An element type the destination cannot hold is reported as ArgumentException instead
			// of the array exception.
			throw new ArgumentException();
		}
	}

	/// <summary>
	/// Returning the struct lets foreach over a ModifierStack variable run without boxing; the
	/// interface versions box it.
	/// </summary>
	public StackEnumerator GetEnumerator()
	{
		return new StackEnumerator(this);
	}

	IEnumerator<T> IEnumerable<T>.GetEnumerator()
	{
		return new StackEnumerator(this);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return new StackEnumerator(this);
	}

	public void TrimExcess()
	{
		// Shrinks only below 90% of capacity: capacity 10 gives threshold 9, so size 8 shrinks the
		// array to 8, while size 9 keeps 10.
		int threshold = (int)(array.Length * 0.9);
		if (size < threshold)
		{
			T[] newArray = new T[size];
			Array.Copy(array, 0, newArray, 0, size);
			array = newArray;
			version++;
		}
	}

	public T Peek()
	{
		if (size == 0)
		{
			throw new InvalidOperationException();
		}
		return array[size - 1];
	}

	public T Pop()
	{
		if (size == 0)
		{
			throw new InvalidOperationException();
		}
		version++;
		T item = array[--size];
		// Clears the vacated slot so the array no longer holds the popped item.
		array[size] = default(T);
		return item;
	}

	public void Push(T item)
	{
		if (size == array.Length)
		{
			// Capacity goes from 0 to 4, then doubles to 8, 16 and so on.
			T[] newArray = new T[array.Length == 0 ? 4 : 2 * array.Length];
			Array.Copy(array, 0, newArray, 0, size);
			array = newArray;
		}
		array[size++] = item;
		version++;
	}

	public T[] ToArray()
	{
		T[] result = new T[size];
		for (int i = 0; i < size; i++)
		{
			// Fills the result top first: pushes of 1, 2, 3 give [3, 2, 1].
			result[i] = array[size - i - 1];
		}
		return result;
	}

	public struct StackEnumerator : IEnumerator<T>, IEnumerator, IDisposable
	{
		private ModifierStack<T> stack;
		private int index;
		private int version;
		private T currentElement;

		internal StackEnumerator(ModifierStack<T> stack)
		{
			this.stack = stack;
			version = this.stack.version;
			// The value -2 means not started and -1 means finished; Current throws in both states.
			index = -2;
			currentElement = default(T);
		}

		public void Dispose()
		{
			// Marks the enumerator finished, so MoveNext returns false from then on.
			index = -1;
		}

		public bool MoveNext()
		{
			if (version != stack.version)
			{
				throw new InvalidOperationException(ResourceStringReader.DecodeString(1753703479));
			}
			if (index == -2)
			{
				// The first call starts at the top; on an empty stack the index becomes -1 and the
				// call returns false at once.
				index = stack.size - 1;
				bool found = index >= 0;
				if (found)
				{
					currentElement = stack.array[index];
				}
				return found;
			}
			if (index == -1)
			{
				return false;
			}
			bool hasNext = --index >= 0;
			if (hasNext)
			{
				currentElement = stack.array[index];
				return hasNext;
			}
			// Drops the cached item once enumeration runs past the bottom.
			currentElement = default(T);
			return hasNext;
		}

		public T Current
		{
			get
			{
				if (index == -2)
				{
					throw new InvalidOperationException();
				}
				if (index == -1)
				{
					throw new InvalidOperationException();
				}
				return currentElement;
			}
		}

		object IEnumerator.Current
		{
			get
			{
				if (index == -2)
				{
					throw new InvalidOperationException();
				}
				if (index == -1)
				{
					throw new InvalidOperationException();
				}
				return currentElement;
			}
		}

		void IEnumerator.Reset()
		{
			// Reset still fails if the stack has changed, and otherwise rewinds to the not-started
			// state.
			if (version != stack.version)
			{
				throw new InvalidOperationException();
			}
			index = -2;
			currentElement = default(T);
		}
	}
}
