using System;
using System.IO;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace DrabeTix.SnapMatch.Core
{
  /// <summary>
  /// a column has a name, a flag whether it is to be matched and a flag whether it is matched per word
  /// </summary>
  [Serializable]
  public class Column : INotifyPropertyChanged, ISerializable
  {
    public event PropertyChangedEventHandler PropertyChanged;

    private string name;
    private bool perWord;
    /// <summary>
    /// A new column is matched by default and is not matched per word.
    /// </summary>
    private bool toMatch = true;

    public Column()
    {
      // nothing to do
    }

    public Column(string name)
    {
      this.name = name;
    }

    public Column(string name, bool toMatch) : this (name)
    {
      this.toMatch = toMatch;
    }

    public Column(string name, bool toMatch, bool perWord)
      : this(name, toMatch)
    {
      this.perWord = perWord;
    }

    public string Name
    {
      get
      {
        return name;
      }
      set
      {
        name = value;
        OnPropertyChanged("Name");
      }
    }

    public bool ToMatch
    {
      get
      {
        return toMatch;
      }
      set
      {
        toMatch = value;
        OnPropertyChanged("ToMatch");
      }
    }

    public bool PerWord
    {
      get
      {
        return perWord;
      }
      set
      {
        perWord = value;
        OnPropertyChanged("PerWord");
      }
    }


    public override int GetHashCode()
    {
			// Uses the same three fields as Equals. Name must not be null. bool hashes are 1 or 0,
			// so toMatch and perWord both true cancel out (1 ^ 1 = 0).
			return name.GetHashCode() ^ toMatch.GetHashCode() ^ perWord.GetHashCode();
		}

    public override bool Equals( Object obj )
    {
      // obj that is null or not a Column is never equal.
      Column column = obj as Column;
      if (column == null)
        return false;
      return ( this.Name == column.Name && this.toMatch == column.ToMatch && this.perWord == column.perWord );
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
      // Only these three values are written, so PropertyChanged handlers are never serialized. The
      // keys must match the deserialization constructor.
      info.AddValue("Name", Name);
      info.AddValue("ToMatch", ToMatch);
      info.AddValue("PerWord", PerWord);
    }

    internal void ReadWrite(Stream stream, Boolean write)
    {
      // Write and read must use the same order: name, toMatch, perWord.
      Persistence.ReadWrite(stream, write, ref name);
      Persistence.ReadWrite(stream, write, ref toMatch);
      Persistence.ReadWrite(stream, write, ref perWord);
    }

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
    protected Column(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
        throw new System.ArgumentNullException("info");
      name = info.GetString("Name");
      toMatch = info.GetBoolean("ToMatch");
      perWord = info.GetBoolean("PerWord");
    }
  }
}
