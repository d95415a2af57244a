using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using System.Xml;

namespace DrabeTix.Art.Repository.Gui.Retrieval
{
  /// <summary>
  /// Filter a string to be equal to the supplied input.
  /// </summary>
  public class ColumnSettingsStringEqualTo : ColumnSettings
  {
    private string equalTo;
		/// <summary>
		/// Get and set the string content.
		/// </summary>
		public string EqualTo
    {
      get { return (equalTo); }
      set { equalTo = value; }
    }

    /// <summary>
    /// Get the possible values of the equal to string.
    /// </summary>
    public StringCollection PossibleValues { get { return (this.possibleValues); } }
    private StringCollection possibleValues = new StringCollection();

    /// <summary>
    /// Constructor with name and dictionary
    /// </summary>
    /// <param name="name">the command name</param>
    /// <param name="dictionary">resolve the name if it is not null</param>
    public ColumnSettingsStringEqualTo(string name, Dictionary<string, string> dictionary)
      : base(name, dictionary)
    {
    }

    /// <summary>
    /// The name only constructor
    /// </summary>
    /// <param name="name">the command name</param>
    public ColumnSettingsStringEqualTo(string name)
      : base(name, (Dictionary<string, string>)null)
    {
    }

    /// <summary>
    /// Constructor with explicit name and display name
    /// </summary>
    /// <param name="name">the command name</param>
    /// <param name="displayName">the name to display</param>
    public ColumnSettingsStringEqualTo(string name, string displayName)
      : base(name, displayName)
		{
		}

		#region FilterMethods
		internal override object Filter()
    {
      // Null means this column is not filtered.
      return (this.equalTo);
    }

    internal override string FilterAsString()
    {
      if(this.equalTo == null)
			{
        // No filter set shows as an empty text.
        return (string.Empty);
			}
      // A set value shows as "= value"; an empty string still shows as "= ".
      return ("= " + this.equalTo);
    }
    #endregion

    /// <summary>
    /// Creates a copy of these settings, including the possible values.
    /// </summary>
    /// <returns>the copy</returns>
    public override object Clone()
    {
      // The display name is passed explicitly so the copy does not resolve it again through a
      // dictionary.
      ColumnSettingsStringEqualTo clone = new ColumnSettingsStringEqualTo(this.Name, this.DisplayName);
      clone.Show = this.Show;
      clone.EqualTo = this.EqualTo;
      // clone the possible values string collection as well
      if (this.possibleValues != null)
      {
        // A fresh collection keeps later edits to the clone's possible values from reaching the
        // original.
        clone.possibleValues = new StringCollection();
        foreach (string value in this.possibleValues)
        {
          clone.possibleValues.Add(value);
        }
      }
      return (clone);
    }

    public override bool Merge(ColumnSettings newSettings)
    {
      if (newSettings == null)
      {
        throw new ArgumentNullException("newSettings");
      }
      // call the methods of the base class and then
      bool somethingChanged = base.Merge(newSettings);
      // Throws InvalidCastException if newSettings is a different ColumnSettings subtype; Merge
      // only combines settings of the same kind.
      ColumnSettingsStringEqualTo equalToSettings = (ColumnSettingsStringEqualTo)newSettings;
      // implement the foreign logic
      if (this.equalTo == null)
      {
        if (equalToSettings.equalTo != null)
        {
          this.equalTo = equalToSettings.equalTo;
					somethingChanged = true;
				}
      }
      else
      {
        // A null incoming value compares as greater than a non-null string, so a null in
        // newSettings clears the current value and counts as a change.
        if (this.equalTo.CompareTo(equalToSettings.equalTo) != 0)
        {
          this.equalTo = equalToSettings.equalTo;
					somethingChanged = true;
				}
      }
      // True if the base settings or the equal-to value changed.
      return (somethingChanged);
    }

    public override void Deserialize(XmlNode parentNode)
    {
      // check for valid argument
      if (parentNode == null)
      {
        throw new ArgumentNullException("parentNode");
      }
      // force default settings
      this.Show = true;
      // Reset before reading so a missing element or missing attributes leave the defaults rather
      // than values from an earlier load.
      this.EqualTo = null;
      // find elements with proper name
      string compatibleName = GetXmlCompatibleName(this.Name);
      XmlNode node = parentNode[compatibleName];
      if (node != null)
      {
        // check if this element is really of STRING type
        XmlAttribute classAttribute = node.Attributes[RetrievalSettings.classAttributeName];
        if (classAttribute == null)
        {
          throw new ArgumentOutOfRangeException("parentNode", "ClassAttribute must exist");
        }
        // The stored class name must equal this runtime type name exactly, so renaming the class
        // or loading a subclass rejects existing settings.
        if (classAttribute.InnerText != this.GetType().Name)
        {
          throw new ArgumentOutOfRangeException("parentNode", "ClassAttribute does not match");
        }
        // show is optional
        XmlAttribute showAttribute = node.Attributes[RetrievalSettings.showAttributeName];
        if (showAttribute != null)
        {
          // Throws FormatException unless the text is "True" or "False" (case ignored, surrounding
          // spaces allowed), which matches what Serialize writes.
          this.Show = Convert.ToBoolean(showAttribute.InnerText);
        }
        // equalTo is optional
        XmlAttribute equalToAttribute = node.Attributes[RetrievalSettings.equalToAttributeName];
        if (equalToAttribute != null)
        {
          // An empty attribute yields an empty string, not null, so a saved empty filter stays
          // distinct from no filter.
          this.equalTo = equalToAttribute.InnerText;
        }
      }
    }

    public override void Serialize(XmlNode parentNode)
    {
      // check for valid argument
      if (parentNode == null)
      {
        throw new ArgumentNullException("parentNode");
      }
      // find elements with proper name
      string compatibleName = GetXmlCompatibleName(this.Name);
      XmlNode node = parentNode[compatibleName];
      if (node == null)
      {
        // Assumes parentNode belongs to a document; OwnerDocument is null for an XmlDocument
        // itself.
        node = parentNode.OwnerDocument.CreateNode(XmlNodeType.Element, compatibleName, "");
        parentNode.AppendChild(node);
      }
      // always create class attribute
      XmlAttribute classAttribute = node.Attributes[RetrievalSettings.classAttributeName];
      if (classAttribute == null)
      {
        classAttribute = parentNode.OwnerDocument.CreateAttribute(RetrievalSettings.classAttributeName);
        node.Attributes.Append(classAttribute);
      }
      // Written on every save so Deserialize can verify the element was written by this same
      // settings type.
      classAttribute.InnerText = this.GetType().Name;
      // always create show attribute
      XmlAttribute showAttribute = node.Attributes[RetrievalSettings.showAttributeName];
      if (showAttribute == null)
      {
        showAttribute = parentNode.OwnerDocument.CreateAttribute(RetrievalSettings.showAttributeName);
        node.Attributes.Append(showAttribute);
      }
      showAttribute.InnerText = this.Show.ToString();
      // equal to is optional
      XmlAttribute equalToAttribute = node.Attributes[RetrievalSettings.equalToAttributeName];
      if (this.equalTo == null)
      {
        // must be removed
        if (equalToAttribute != null)
        {
          // Removing the attribute rather than writing an empty value keeps null apart from an
          // empty string when the node is read back.
          node.Attributes.Remove(equalToAttribute);
        }
      }
      else
      {
        // must be added and set
        if (equalToAttribute == null)
        {
          equalToAttribute = parentNode.OwnerDocument.CreateAttribute(RetrievalSettings.equalToAttributeName);
          node.Attributes.Append(equalToAttribute);
        }
        equalToAttribute.InnerText = this.equalTo;
      }
    }
  }
}
