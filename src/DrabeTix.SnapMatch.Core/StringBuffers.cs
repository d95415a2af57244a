/*
 * Packs many strings into flat UInt16 arrays and hands back an integer offset for each one. In
 * each StringBuffer, a string takes one slot holding its length, followed by one slot per char.
 * StringBuffers chains buffers of one fixed capacity and encodes a global offset as bufferIndex *
 * capacity + localOffset. ReadWrite writes the capacity, then the buffer count, then each buffer
 * in turn, and reads them back in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DrabeTix.SnapMatch.Core
{
  [Serializable]
  public class StringBuffer
  {
    public StringBuffer(int capacity)
    {
      this.length = 0;
      this.capacity = capacity;
      this.data = new UInt16[capacity];
    }

    public Int32 Length
    {
      get { return length; }
    }

    public string GetString(Int32 offset)
    {
            UInt16 len = data[offset];
            Char[] characters = new Char[len];
			// System.Buffer.BlockCopy counts bytes, so slot indexes and char counts are doubled.
			System.Buffer.BlockCopy(data, (offset + 1) * 2, characters, 0, len * 2);
            return new string(characters);
    }

    public bool CanAppend(int size)
    {
      // The comparison is strict, so a string is accepted only if at least one slot remains free
      // afterwards. For example, with capacity 10 and length 4, a 5-char string needs 6 slots: 4 +
      // 6 = 10 is not < 10, so the string is refused.
      return ((size+1 + length) < capacity);
    }

    public int AppendString(string str)
    {
      // This is the same bound as CanAppend. A string with Length + 1 >= capacity can never fit,
      // so it throws even in an empty buffer.
      if (str.Length + 1 + length >= capacity)
        throw new OverflowException("AppendString");
      int i = length;
      data[length] = (UInt16)str.Length;
		// System.Buffer.BlockCopy offsets are in bytes: slot (length + 1) starts at byte (length + 1) *
		// 2.
		System.Buffer.BlockCopy(str.ToCharArray(), 0, data, (length + 1) * 2, str.Length * 2);
            length += str.Length + 1;
            // The returned value is the slot that holds the length prefix, which is what GetString
            // expects as its offset.
            return i;
    }

    public void ReadWrite(System.IO.Stream stream, bool write)
    {
      Persistence.ReadWrite(stream, write, ref length);
      // capacity is not persisted here. On read, the owner must construct the buffer with the
      // right capacity before calling this.
      Persistence.ReadWrite(stream, write, ref data);
    }

    #region privates
    private UInt16[] data;
    private Int32 length;
    private Int32 capacity;
    #endregion
  }


  [Serializable]
  public class StringBuffers
  {
    public List<StringBuffer> BufferArray
    {
      get {
        return bufferArray;
      }
      set {
        this.bufferArray = value;
      }
    }

    public StringBuffers(Int32 capacity)
    {
      this.bufferArray = new List<StringBuffer>();
      this.capacity = capacity;
    }

    public Int32 AppendString(string str)
    {
      StringBuffer buffer;
      // A new buffer is added when none exists yet or when the last one cannot take the string.
      // The buffer added for a string that is too long stays in the list after AppendString
      // throws.
      if (bufferArray.Count == 0 || !bufferArray[bufferArray.Count-1].CanAppend(str.Length))
      {
        // insert new buffer
        buffer = new StringBuffer(capacity);
        bufferArray.Add(buffer);
      }
      else
      {
        buffer = bufferArray[bufferArray.Count-1];
      }
      // append string to buffer
      return buffer.AppendString(str) + (bufferArray.Count - 1) * capacity;
    }

    public String GetString(int offset)
    {
      // This decodes the global offset. For example, with capacity 1000, offset 1012 gives buffer
      // 1 and local slot 12.
      int sid = offset / capacity;

      StringBuffer buffer = bufferArray[sid];
      offset -= (sid*capacity);
      return buffer.GetString(offset);

    }
    

    public void ReadWrite(System.IO.Stream stream, bool write)
    {
      Persistence.ReadWrite(stream, write, ref capacity);

      Int32 bufferCount = this.bufferArray.Count;
      Persistence.ReadWrite(stream, write, ref bufferCount);

      if (!write)
      {
        bufferArray.Clear();
        for (int i = 0; i < bufferCount; i++)
        {
          // On read, the buffers are recreated with the capacity just read, so their per-buffer
          // ReadWrite calls line up with what was written.
          bufferArray.Add( new StringBuffer(capacity) );
        }
      }
      foreach (StringBuffer buffer in bufferArray)
      {
        buffer.ReadWrite(stream, write);
      }
    }

    #region privates
    private List<StringBuffer> bufferArray;
    private int capacity;
    #endregion
  }

}
