using System;

namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// A growable int array that doubles in size; the arrays it hands out are copies.
	/// </summary>
	class IntegerList
	{
		int[] innerArray;
		int count;

		internal IntegerList()
		{
			Clear();
		}

		internal void RemoveAt(int index)
		{
			if (index < count - 1)
			{
                // One slot larger than the tail it holds; the tail moves through this temporary
                // array instead of being copied within the same array.
                var buffer = new int[count - index];

                System.Buffer.BlockCopy(innerArray, (index + 1) * sizeof(int), buffer, 0, (count - index - 1) * sizeof(int));
                System.Buffer.BlockCopy(buffer, 0, innerArray, index * sizeof(int), (count - index - 1) * sizeof(int));

                buffer = null;
			}
			count--;
		}

		internal int this[int index]
		{
			get { return innerArray[index]; }
		}

		private void EnlargeArray(int newSize)
		{
			int length = innerArray.Length;
			// Doubles from the current length, for example 1, 2, 4, 8, until newSize fits; the
			// first count entries are kept.
			while (newSize > length)
				length *= 2;

			if (length > innerArray.Length)
			{
				var array = new int[length];
                System.Buffer.BlockCopy(innerArray, 0, array, 0, count * sizeof(int));

				innerArray = null;
				innerArray = array;
			}
		}

		internal void Add(int item)
		{
			EnlargeArray(count + 1);
			innerArray[count] = item;
			count++;
		}

		internal void AddRange(int[] items)
		{
			EnlargeArray(items.Length + count);
            System.Buffer.BlockCopy(items, 0, innerArray, count * sizeof(int), items.Length * sizeof(int));
			count += items.Length;
		}

		internal void Sort()
		{
			Array.Sort(innerArray, 0, count);
		}

		internal int[] ToArray()
		{
			var array = new int[count];
			System.Buffer.BlockCopy(innerArray, 0, array, 0, count * sizeof(int));
			return array;
		}

		internal void Clear()
		{
			// Starts at length 1 so the doubling in EnlargeArray always makes progress from a
			// nonzero size.
			innerArray = new int[1];
			count = 0;
		}

		internal int Count
		{
			get { return count; }
		}
	}
}
