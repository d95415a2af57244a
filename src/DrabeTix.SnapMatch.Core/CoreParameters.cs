using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace DrabeTix.SnapMatch.Core
{
  /// <summary>
  /// stores the parameters of the SnapMatch IR from the user interface
  /// </summary>
  [Serializable]
  public class CoreParameters : INotifyPropertyChanged
  {
    /// <summary>
    /// constructor
    /// </summary>
    public CoreParameters()
    {
      // Assigned through the setters so that the ListChanged handlers get attached.
      Columns = new Columns();
      ReplaceStrings = new ReplaceStrings();
    }

    /// <summary>
    /// gets or sets the list of Columns
    /// </summary>
    public Columns Columns
    {
      get
      {
        return columns;
      }
      set
      {
        if (value == null)
          throw new ArgumentNullException("Columns");
        // Unhooking the old list keeps it from raising events on this object after it has been
        // replaced.
        if (columns != null)
          columns.ListChanged -= new ListChangedEventHandler(columns_ListChanged);

        columns = value;
        columns.ListChanged += new ListChangedEventHandler(columns_ListChanged);
      }
    }

    /// <summary>
    /// gets/sets the list of ReplaceStrings
    /// </summary>
    public ReplaceStrings ReplaceStrings
    {
      get
      {
        return replaceStrings;
      }
      set
      {

        if (value == null)
          throw new ArgumentNullException("ReplaceStrings");
        replaceStrings = value;
        // Every list assigned here forwards its ListChanged events as property changes.
        replaceStrings.ListChanged += new ListChangedEventHandler(replaceStrings_ListChanged);
      }
    }

    /// <summary>
    /// Minimum length of a data field content to be indexed. If the data field is shorter
    /// than this length it will not be indexed. This parameter is effective for alphanumeric
    /// data fields.
    /// </summary>
    public int MinimumFeatureLength
    {
      get
      {
        return minimumFeatureLength;
      }
      set
      {
        // Setting the same value raises no event. Values below 1 throw.
        if (minimumFeatureLength == value)
          return;
        if (value < 1)
          throw new ArgumentException(String.Format("Value {0} has to be >=1", value), "MinimumFeatureLength");
        minimumFeatureLength = value;
        OnPropertyChanged("MinimumFeatureLength");
      }
    }

    /// <summary>
    /// gets/sets the complete path to the last imported csv file.
    /// </summary>
    public string TempImportFilePath
    {
      get
      {
        return tempImportFilePath;
      }
      set
      {
        tempImportFilePath = value;
      }
    }


    #region standard methods
    /// <summary>
    /// generates a hash code for the core parameters
    /// </summary>
    /// <returns>the hash code</returns>
    public override int GetHashCode()
    {
      // Uses only the fields that Equals compares; MinimumFeatureLength and TempImportFilePath are
      // ignored.
      return columns.GetHashCode() ^ replaceStrings.GetHashCode();
    }

    /// <summary>
    /// test if the compared objects are equal
    /// </summary>
    /// <param name="obj">the object to compare</param>
    /// <returns>true if the objects are equal</returns>
    public override bool Equals( Object obj )
    {
      // Throws on null or on a non-CoreParameters argument instead of returning false.
      if (obj == null)
				throw new ArgumentNullException("obj");
			CoreParameters cps = obj as CoreParameters;
      if (cps == null)
				throw new InvalidCastException("obj should be a CoreParameter");
              
      return columns.Equals(cps.Columns) && replaceStrings.Equals(cps.ReplaceStrings);

    }

    /// <summary>
    /// copies the core parameters to the target parameter
    /// </summary>
    /// <param name="other">the target where to copy to</param>
    /// <remarks>the target must exists</remarks>
    public void CopyTo( CoreParameters other )
    {
      if (other == null)
				throw new ArgumentNullException("other");

			// Returns without copying while the target already has events switched off, which
			// happens only inside its own CopyTo. This stops a nested CopyTo on the same target.
			if (!other.changeEventIsActive)
				return;
            
      // MinimumFeatureLength and TempImportFilePath are not copied.
      try
      {
        // desactivate event to avoid sending to many events through the CopyTo - list
        other.changeEventIsActive = false;
			  replaceStrings.CopyTo(other.ReplaceStrings);
			  columns.CopyTo(other.Columns);
      }
      finally
      {
        // Runs even when a copy throws, so the target never stays silent.
        other.changeEventIsActive = true;
      }
      
      // send one CopyTo event instead
      other.OnPropertyChanged("CopyTo");
		}

    /// <summary>
    /// Write and read must use the same order: replace strings, columns, then minimum feature
    /// length. TempImportFilePath is not persisted.
    /// </summary>
    public void ReadWrite(Stream stream, bool write)
    {
      ReplaceStrings.ReadWrite(stream, write);
      Columns.ReadWrite(stream, write);
      Persistence.ReadWrite(stream, write, ref minimumFeatureLength);
    }

    public void ReadWrite(Stream stream, bool write, string streamHeader)
    {
      ReplaceStrings.ReadWrite(stream, write);
      Columns.ReadWrite(stream, write);

      // Streams with the header "IndexVersion203" carry no minimum feature length; on read, the
      // current value is kept.
      if (streamHeader != "IndexVersion203")
        Persistence.ReadWrite(stream, write, ref minimumFeatureLength);
    }

    private void columns_ListChanged(object sender, ListChangedEventArgs e)
    {
      // Gives names such as "Columns.ItemAdded".
      OnPropertyChanged("Columns." + e.ListChangedType.ToString());
    }

    private void replaceStrings_ListChanged( object sender, ListChangedEventArgs e )
    {
      OnPropertyChanged("ReplaceStrings." + e.ListChangedType.ToString());
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// support the notify property changed event
    /// </summary>
    /// <param name="propertyName">the name of the property</param>
    protected virtual void OnPropertyChanged(string propertyName)
    {
      // Suppressed while CopyTo is running, so that only the single "CopyTo" event reaches
      // listeners.
      if (PropertyChanged != null && changeEventIsActive)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion standard method

    private Columns columns;
    private ReplaceStrings replaceStrings;
    private int minimumFeatureLength = 3;
    private string tempImportFilePath;
    private bool changeEventIsActive = true;
  }
}
