/*
 * Wraps a TIFF field-type code held as a short, mapping it to a per-value byte size and a display
 * name; Expect throws when a parsed type differs from the one required.
 */
using System;

namespace CaptureEngines.TiffText
{
  struct TiffType
  {
    public const short Byte = 1;
    public const short Ascii = 2;
    public const short Short = 3;
    public const short Long = 4;
    public const short Rational = 5; //2 Longs, numerator/denominator

    public short Value;

    public override string ToString()
    {
      return Name;
    }

    /// <summary>
    /// Size of one value of this type, so Rational with 2 values spans 16 bytes; codes outside 1 to
    /// 5, including the default 0, give -1.
    /// </summary>
    public int ByteCount
    {
      get
      {
        switch (Value)
        {
          case Byte:
            return 1;
          case Ascii:
            return 1;
          case Short:
            return 2;
          case Long:
            return 4;
          case Rational:
            return 8;
          default:
            return -1;
        }
      }
    }

    public string Name
    {
      get
      {
        switch (Value)
        {
          case 0:
            return "NotInitialized";
          case Byte:
            return "Byte";
          case Ascii:
            return "Ascii";
          case Short:
            return "Short";
          case Long:
            return "Long";
          case Rational:
            return "Rational";
          default:
            return "NotSupported";
        }
      }
    }

    /// <summary>
    /// A mismatch reports the actual type's name, e.g. Value 4 checked against Short gives
    /// "Unexpected TIFF type Long".
    /// </summary>
    public void Expect(short expectedValue)
    {
      if (Value != expectedValue)
        throw new Exception($"Unexpected TIFF type {Name}");
    }
  }
}
