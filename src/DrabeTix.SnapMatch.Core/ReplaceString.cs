using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;

namespace DrabeTix.SnapMatch.Core
{
  [Serializable]
  public class ReplaceString : INotifyPropertyChanged, ISerializable
  {
    private string search;
    private string replace;

    public ReplaceString()
    {
      // nothing to do
    }

    /// <summary>
    /// The values are set straight into the fields, so no PropertyChanged is raised.
    /// </summary>
    public ReplaceString( string search, string replace)
    {
      this.search = search;
      this.replace = replace;
    }

    /// <summary>
    /// gets or sets the value of the search string to replace
    /// </summary>
    public string Search
    {
      get
      {
        return search;
      }
      set
      {
        search = value;
        OnPropertyChanged("Search");
      }
    }

    /// <summary>
    /// gets or sets the replace string
    /// </summary>
    public string Replace
    {
      get
      {
        return replace;
      }
      set
      {
        replace = value;
        OnPropertyChanged("Replace");
      }
    }

    /// <summary>
    /// generates a hash code for a replace string
    /// </summary>
    /// <returns>the hash code</returns>
    public override int GetHashCode()
    {
     // Search and Replace must not be null. Uses the same fields as Equals.
     return search.GetHashCode() ^ replace.GetHashCode();
    }

    /// <summary>
    /// test if the compared objects are equal
    /// </summary>
    /// <param name="obj">the object to compare</param>
    /// <returns>true if the objects are equal</returns>
    public override bool Equals( Object obj )
    {
      // obj that is null or not a ReplaceString is never equal.
      ReplaceString rs = obj as ReplaceString;
      if (rs == null)
        return false;
      return this.Search == rs.Search && this.Replace == rs.Replace;
    }

    /// <summary>
    /// provides the implementation for the ISerializable interface
    /// </summary>
    [System.Security.Permissions.SecurityPermission(
	    System.Security.Permissions.SecurityAction.Demand, 
	    SerializationFormatter = true)]
    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
        throw new System.ArgumentNullException("info");
      
      // Only these two values are written, so PropertyChanged handlers are never serialized. The
      // keys must match the deserialization constructor.
      info.AddValue("Search", Search);
      info.AddValue("Replace", Replace);
    }

    internal void ReadWrite(Stream stream, bool write)
    {
      // Write and read must use the same order: search, then replace.
      Persistence.ReadWrite(stream, write, ref search);
      Persistence.ReadWrite(stream, write, ref replace);
    }

    /// <summary>
    /// gets a string representing the replace pair
    /// </summary>
    /// <returns>a string</returns>
    public override string ToString()
    {
      // Example: search "Str." with replace "Street" gives "Replace Str. by Street".
      return String.Format("Replace {0} by {1}", search, replace);
    }

    /// <summary>
    /// implementation of the INotifyPropertyChanged interface
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// support the notify property changed event
    /// </summary>
    /// <param name="propertyName">the name of the property</param>
    protected virtual void OnPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// constructor for deserialization
    /// </summary>
    /// <remarks>is called by the serialization constructors</remarks>
    protected ReplaceString(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
        throw new System.ArgumentNullException("info");
      search = info.GetString("Search");
      replace = info.GetString("Replace");

    }
  }
}
