using System;
using System.Text;

namespace DrabeTix.Rules.DataTypeLocator
{
  public class TextLocation : IComparable<TextLocation>
  {
    int start;
    int length;
    string value;

    public TextLocation()
    {

    }

    public TextLocation(int start, int length, string value)
    {
      this.start = start;
      this.length = length;
      this.value = value;
    }

    public int Start
    {
      get { return start; }
      set { start = value; }
    }

    public int Length
    {
      get { return length; }
      set { length = value; }
    }

    public string Value
    {
      get { return value; }
      set { this.value = value; }
    }

    /// <summary>
    /// Debug text format: a count line followed by one "index: value" line for each location.
    /// </summary>
    public static string TextLocationsToString(TextLocation[] textLocations)
    {
      StringBuilder result = new StringBuilder(string.Format("{0} locations\n", textLocations.Length));

      for (int i = 0; i < textLocations.Length; i++)
      {
        result.AppendFormat("{0}: {1}\n", i, textLocations[i].Value);
      }

      return result.ToString();
    }

    public override bool Equals(object obj)
    {
      // Throws if obj is null or not a TextLocation.
      return (this.start == (obj as TextLocation).start &&
        this.length == (obj as TextLocation).length &&
        this.value == (obj as TextLocation).value);
    }

    public override int GetHashCode()
    {
      return this.ToString().GetHashCode();
    }

    public override string ToString()
    {
      return string.Format("{0} {1} [{2}]", this.start, this.length, this.value);
    }

    #region IComparable<TextLocation> Members

    /// <summary>
    /// Compares this instance with another TextLocation by start position and then by length.
    /// </summary>
    /// <param name="other">The location to compare.</param>
    /// <returns>
    /// A signed number indicating the relative order of this instance and the other location.
    /// Less than zero - This instance precedes other. 
    /// Zero - This instance has the same position as other. 
    /// Greater than zero - This instance follows other.
    /// </returns>
    public int CompareTo(TextLocation other)
    {
      int comp = this.start.CompareTo(other.start);
      if (comp != 0)
        return comp;
      return this.length.CompareTo(other.length);
    }
    #endregion
  }
}
