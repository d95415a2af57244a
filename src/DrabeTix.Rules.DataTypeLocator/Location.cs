/*
 * Holds one located value together with the page area it covers and the name of the document it
 * came from; ToString shows all three on one line.
 */
using System.Drawing;

namespace DrabeTix.Rules.DataTypeLocator
{
  public class Location
  {
    Rectangle zone;
    string value;
    string sourceName;

    public Location()
    {

    }

    public Location(Rectangle zone, string value, string sourceDescription)
    {
      this.zone = zone;
      this.value = value;
      this.sourceName = sourceDescription;
    }

    public Rectangle Zone
    {
      get { return zone; }
      set { zone = value; }
    }

    public string SourceName
    {
      get { return sourceName; }
      set { sourceName = value; }
    }

    public string Value
    {
      get { return this.value; }
      set { this.value = value; }
    }

    public override string ToString()
    {
      return string.Format("{0} [{1}] [{2}]", this.zone.ToString(), this.value, this.sourceName);
    }
  }
}
