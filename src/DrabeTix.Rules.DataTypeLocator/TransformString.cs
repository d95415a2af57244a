/*
 * Keeps an editable copy of a text together with, for each current character, the lowest and
 * highest index of the original characters it came from. Edits go through ReplaceAt, which
 * overwrites, removes or inserts characters and updates both position lists. BackTransform uses
 * these lists to map a range of the edited text back to a range and substring of the original. The
 * constructor already turns each CR LF into LF, so even unedited text can differ from the
 * original.
 */
using System;
using System.Collections.Generic;
using System.Text;

using DrabeTix.Data.Xml.Norm;

namespace DrabeTix.Rules.DataTypeLocator
{
  public class TransformString
  {
    string origContent = null;
    StringBuilder transformedContent = null;

    /// <summary>
    /// Both lists keep one entry per character of transformedContent; entry k gives the original
    /// index range of character k.
    /// </summary>
    List<int> minimumPositions;
    List<int> maximumPositions;

    public TransformString(string value)
    {
      origContent = value;
      transformedContent = new StringBuilder(value);

      minimumPositions = new List<int>();
      maximumPositions = new List<int>();
      for (int i = 0; i < value.Length; i++)
      {
        minimumPositions.Add(i);
        maximumPositions.Add(i);
      }

      // For the four characters a, CR, LF, b the text becomes a, LF, b with minimum positions 0,
      // 1, 3 and maximum positions 0, 2, 3, so the LF maps back to both original line-break
      // characters.
      this.Replace("\r\n", "\n");

    }

    public override string ToString()
    {
      return transformedContent.ToString();
    }

    private void Replace(string oldValue, string newValue)
    {
      int pos = 0;
      int oldLen = oldValue.Length;
      while (pos < transformedContent.Length)
      {
        bool found = true;
        for (int i = 0; i < oldLen; i++)
        {
          if ((pos + i) >= transformedContent.Length || oldValue[i] != transformedContent[pos + i])
          {
            found = false;
            break;
          }
        }
        if (found)
        {
          // ReplaceAt shifts pos by a length difference, which can move it back before the match;
          // a negative value is clamped and scanning resumes from there.
          this.ReplaceAt(ref pos, oldValue.Length, newValue);
          if (pos < 0)
            pos = 0;
        }
        else
        {
          pos++;
        }
      }
    }

    /// <summary>
    /// Replaces characters of the normalization with a parameter.
    /// </summary>
    public void ReplaceAt(ref int pos, int oldValueLength, string newValue)
    {
      // With equal lengths, characters are overwritten in place and both position lists stay
      // unchanged.
      if (oldValueLength == newValue.Length)
      {
        for (int i = 0; i < oldValueLength; i++)
        {
          transformedContent[i + pos] = newValue[i];
        }
      }
      else
      {
        int len = Math.Min(oldValueLength, newValue.Length);
        int p = pos;
        // Characters that old and new text share at the end, then at the start, are dropped from
        // the edit so they keep their own original positions; trimming stops while one character
        // of the shorter side remains.
        while (len > 1)
        {
          if (transformedContent[p + oldValueLength - 1] == newValue[newValue.Length - 1])
          {
            oldValueLength--;
            newValue = newValue.Substring(0, newValue.Length - 1);
            len--;
            continue;
          }
          break;
        }
        while (len > 1)
        {
          if (transformedContent[p] == newValue[0])
          {
            p++;
            oldValueLength--;
            newValue = newValue.Substring(1);
            len--;
            continue;
          }
          break;
        }

        // Index of the last overwritten character, whose range is extended or copied below for
        // removed or inserted characters; it stays -1 when nothing is overwritten.
        int maxPosIndexNotSet = -1;
        if (len > 0)
          maxPosIndexNotSet = p + len - 1;

        if (len > 0)
        {
          for (int i = 0; i < len; i++)
          {
            transformedContent[i + p] = newValue[i];
          }
          p = p + len;
          oldValueLength -= len;
          newValue = newValue.Substring(len);
          len = 0;
        }

        // When removing, the last overwritten character takes the highest origin of the last
        // removed one so its range covers them; in the CR LF example the LF at index 1 takes
        // maximum 2 before index 2 is removed.
        if (oldValueLength > newValue.Length)
        {
          if (maxPosIndexNotSet >= 0)
            maximumPositions[maxPosIndexNotSet] = maximumPositions[maxPosIndexNotSet + (oldValueLength - newValue.Length)];
          transformedContent.Remove(p + newValue.Length, oldValueLength - newValue.Length);
          minimumPositions.RemoveRange(p + newValue.Length, oldValueLength - newValue.Length);
          maximumPositions.RemoveRange(p + newValue.Length, oldValueLength - newValue.Length);
        }

        // Inserted characters copy the range of the last overwritten character, or of the
        // following character when nothing was overwritten, or at the end of the text reach to the
        // last original index.
        if (oldValueLength < newValue.Length)
        {
          transformedContent.Insert(p + oldValueLength, newValue.Substring(oldValueLength));
          if ((p + oldValueLength) < minimumPositions.Count)
          {
            if ((maxPosIndexNotSet + oldValueLength) >= 0)
            {
              int minPosValue = minimumPositions[maxPosIndexNotSet + oldValueLength];
              int maxPosValue = maximumPositions[maxPosIndexNotSet + oldValueLength];
              for (int i = oldValueLength; i < newValue.Length; i++)
              {
                minimumPositions.Insert(maxPosIndexNotSet + oldValueLength, minPosValue);
                maximumPositions.Insert(maxPosIndexNotSet + oldValueLength, maxPosValue);
              }
            }
            else
            {
              // An insertion with no character before it takes the range of the character it precedes.
              int minPosValue = minimumPositions[p + oldValueLength];
              int maxPosValue = maximumPositions[p + oldValueLength];
              for (int i = oldValueLength; i < newValue.Length; i++)
              {
                minimumPositions.Insert(p + oldValueLength, minPosValue);
                maximumPositions.Insert(p + oldValueLength, maxPosValue);
              }
            }
          }
          else
          {
            int minPosValue = ((p + oldValueLength - 1) >= 0 ? minimumPositions[p + oldValueLength - 1] : 0);
            int maxPosValue = origContent.Length - 1;
            for (int i = oldValueLength; i < newValue.Length; i++)
            {
              minimumPositions.Add(minPosValue);
              maximumPositions.Add(maxPosValue);
            }
          }
        }
      }

      // newValue and oldValueLength were cut down above, so pos moves by the length change of what
      // remains; in the CR LF example pos goes from 1 to 0.
      pos = pos + (newValue.Length - oldValueLength);
    }

    /// <summary>
    /// Calculate location within original content.
    /// </summary>
    /// <param name="textLocation"></param>
    public void BackTransform(TextLocation textLocation)
    {
      int start = textLocation.Start;
      int length = textLocation.Length;

      // A negative start is moved to 0 and the length is shortened by the same amount.
      if (start < 0)
      {
        length += start;
        start = 0;
      }

      textLocation.Start = minimumPositions[start];        // Artificial locations may yield indices < 0.
      if ((start + length - 1) >= minimumPositions.Count)  // Artificial locations may yield indices after the end.
        length = (minimumPositions.Count - start);
      // The original range runs from the lowest origin of the first character to the highest
      // origin of the last; in a, LF, b the range at start 1 with length 2 maps to start 1 with
      // length 3, giving CR, LF, b.
      textLocation.Length = (maximumPositions[start + (length - 1)]) - textLocation.Start + 1;
      if ((textLocation.Start + textLocation.Length) > origContent.Length)
        textLocation.Length = origContent.Length - 1 - textLocation.Start;

      // Value is re-read from the original text, so it can differ from what the locator matched in
      // the edited text.
      textLocation.Value = origContent.Substring(textLocation.Start, textLocation.Length);
    }
  }
}
