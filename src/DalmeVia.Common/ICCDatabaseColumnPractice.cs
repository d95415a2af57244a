
/*
 * Practice subtype holding per-column settings, among them a LookupListSettings object, with a
 * Clone that copies that object as well so a clone can be edited without touching the original.
 */
namespace DalmeVia.Common
{
  [System.Serializable]
  public class ICCDatabaseColumnPractice : Practice, System.ICloneable
  {
    public bool DbIfOcr { get; set; } = false;

    public int ColumnConf { get; set; } = 0;

    public LookupListSettings  LookupListSettings { get; set; } = new LookupListSettings();

    public bool PlaceNearBaseField { get; set; } = true;
    
    public bool RefreshFromBaseField { get; set; } = true;

    public bool OcrResults { get; set; } = true;

    public ICCDatabaseColumnPractice() : base()
    {
      this.canART = false;
    }
    public ICCDatabaseColumnPractice(string name, string id, string group) : base(name, id, group, false)
    {
    }

    public override object Clone()
    {
      var clone = (ICCDatabaseColumnPractice)base.MemberwiseClone();
      // MemberwiseClone copies the bool and int settings by value but shares the
      // LookupListSettings reference until this line replaces it; LookupListSettings is
      // dereferenced here, so it must not be null.
      clone.LookupListSettings=(LookupListSettings)this.LookupListSettings.Clone();
      return clone;
    }
  }
}
