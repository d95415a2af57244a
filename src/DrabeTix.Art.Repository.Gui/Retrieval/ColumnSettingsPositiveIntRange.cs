/*
 * Keeps an optional integer range filter for one column and handles its copying, merging, display
 * text and XML persistence on top of the base column settings. Filter returns the range object
 * itself, and FilterAsString turns it into text such as "from 3 till 10" for From 3 and Till 10,
 * or an empty string when unset. Merge adopts another instance's range when it differs and returns
 * true if it or the base changed something. Serialize and Deserialize share one element per
 * column, named from the column name, with class, Show, from and till attributes. The read side
 * rejects an element whose class attribute names another type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace DrabeTix.Art.Repository.Gui.Retrieval
{
	public class ColumnSettingsPositiveIntRange : ColumnSettings
	{
		/// <summary>
		/// Null stands for no filter; Serialize then drops the from and till attributes and
		/// FilterAsString returns an empty string.
		/// </summary>
		private PositiveIntRange positiveIntRange = null;

		public PositiveIntRange PositiveIntRange
		{
			get { return positiveIntRange; }
			set { positiveIntRange = value; }
		}

		public ColumnSettingsPositiveIntRange(String name, Dictionary<string, string> dictionary)
			: base(name, dictionary)
		{
		}
	
		/// <summary>
		/// The cast selects the dictionary overload of the base constructor, because a bare null
		/// would fit both two-argument overloads.
		/// </summary>
		public ColumnSettingsPositiveIntRange(string name)
			: base(name, (Dictionary<string, string>)null)
		{
		}

		public ColumnSettingsPositiveIntRange(string name, string displayName)
			: base(name, displayName)
		{
		}

		internal override object Filter()
		{
			return positiveIntRange;
		}

		internal override string FilterAsString()
		{
			return positiveIntRange == null ? string.Empty : "from " + positiveIntRange.From.ToString() + " till " + positiveIntRange.Till.ToString();
		}

		public override object Clone()
		{
			// Cloning the range keeps the copy independent, so editing one filter leaves the other
			// untouched.
			return new ColumnSettingsPositiveIntRange(Name, DisplayName) { Show = this.Show, positiveIntRange = this.positiveIntRange == null ? null : (PositiveIntRange)this.positiveIntRange.Clone() };
		}

		public override bool Merge(ColumnSettings newSettings)
		{
			if (newSettings == null)
				throw new ArgumentNullException("newSettings");

			bool modified = base.Merge(newSettings);

			// Throws InvalidCastException when newSettings is another ColumnSettings subclass;
			// only instances of this class can be merged.
			ColumnSettingsPositiveIntRange newSetting = (ColumnSettingsPositiveIntRange)newSettings;
			if (this.positiveIntRange == null)
			{
				if (newSetting.positiveIntRange != null)
				{
					// The incoming instance is shared rather than copied, so later edits to it
					// show up in both settings objects.
					this.positiveIntRange = newSetting.positiveIntRange;
					modified = true;
				}
			}
			else
			{
				// Any nonzero CompareTo result counts as a change: the incoming range replaces
				// this one and the merge reports modified.
				if (this.positiveIntRange.CompareTo(newSetting.positiveIntRange) != 0)
				{
					this.positiveIntRange = newSetting.positiveIntRange;
					modified = true;
				}
			}
			return modified;
		}

		public override void Deserialize(XmlNode parentNode)
		{
			if (parentNode == null)
				throw new ArgumentNullException("parentNode");

			// Resetting first means an absent element or absent attributes yield Show true and no
			// range, not leftovers from a previous load.
			Show = true;
			PositiveIntRange = null;

			string columnName = ColumnSettings.GetXmlCompatibleName(Name);
			XmlNode node = parentNode[columnName];
			if (node != null)
			{
				XmlAttribute typeAttribute = node.Attributes[RetrievalSettings.classAttributeName];
				if (typeAttribute == null)
					throw new ArgumentOutOfRangeException("parentNode", "ClassAttribute must exist");

				// Guards against loading an element written by a different settings class that
				// shares this column's element name.
				if (typeAttribute.InnerText != this.GetType().Name)
					throw new ArgumentOutOfRangeException("parentNode", "ClassAttribute does not match");

				XmlAttribute showAttribute = node.Attributes[RetrievalSettings.showAttributeName];
				if (showAttribute != null)
				{
					Show = Convert.ToBoolean(showAttribute.InnerText);
				}

				XmlAttribute fromAttribute = node.Attributes[RetrievalSettings.fromAttributeName];
				XmlAttribute tillAttribute = node.Attributes[RetrievalSettings.tillAttributeName];
				// Both ends must exist to build a range; one attribute alone leaves the range
				// null.
				if (fromAttribute != null && tillAttribute != null)
				{
					try
					{
						// Non-numeric text raises FormatException, which is caught and leaves the
						// range null as reset above.
						int from = Convert.ToInt32(fromAttribute.InnerText);
						int till = Convert.ToInt32(tillAttribute.InnerText);

						this.positiveIntRange = new PositiveIntRange(from, till);
					}
					catch (FormatException)
					{
					}
				}
			}
		}

		public override void Serialize(XmlNode parentNode)
		{
			if (parentNode == null)
				throw new ArgumentNullException("parentNode");

			String columnName = ColumnSettings.GetXmlCompatibleName(Name);

			// Reusing an existing element keeps repeated saves from appending duplicate column
			// elements.
			XmlNode node = parentNode[columnName];
			if (node == null)
			{
				node = parentNode.OwnerDocument.CreateNode(XmlNodeType.Element, columnName, "");
				parentNode.AppendChild(node);
			}

			XmlAttribute typeAttribute = node.Attributes[RetrievalSettings.classAttributeName];
			if (typeAttribute == null)
			{
				typeAttribute = parentNode.OwnerDocument.CreateAttribute(RetrievalSettings.classAttributeName);
				node.Attributes.Append(typeAttribute);
			}

			typeAttribute.InnerText = this.GetType().Name;

			XmlAttribute isSortedAttribute = node.Attributes[RetrievalSettings.showAttributeName];
			if (isSortedAttribute == null)
			{
				isSortedAttribute = parentNode.OwnerDocument.CreateAttribute(RetrievalSettings.showAttributeName);
				node.Attributes.Append(isSortedAttribute);
			}

			// Writes True or False, which Convert.ToBoolean parses back on load.
			isSortedAttribute.InnerText = Show.ToString();
 
			XmlAttribute fromAttribute = node.Attributes[RetrievalSettings.fromAttributeName];
			XmlAttribute tillAttribute = node.Attributes[RetrievalSettings.tillAttributeName];
			// Removing both attributes when no range is set keeps an old filter from coming back
			// on the next load.
			if (positiveIntRange == null)
			{
				if (fromAttribute != null)
					node.Attributes.Remove(fromAttribute);

				if (tillAttribute != null)
					node.Attributes.Remove(tillAttribute);

			}
			else
			{
				if (fromAttribute == null)
				{
					fromAttribute = parentNode.OwnerDocument.CreateAttribute(RetrievalSettings.fromAttributeName);
					node.Attributes.Append(fromAttribute);
				}

				if (tillAttribute == null)
				{
					tillAttribute = parentNode.OwnerDocument.CreateAttribute(RetrievalSettings.tillAttributeName);
					node.Attributes.Append(tillAttribute);
				}

				// Both ends are written with int.ToString, the same text Convert.ToInt32 parses in
				// Deserialize.
				fromAttribute.InnerText = this.positiveIntRange.From.ToString();
				tillAttribute.InnerText = this.positiveIntRange.Till.ToString();
			}
		}
	}
}
