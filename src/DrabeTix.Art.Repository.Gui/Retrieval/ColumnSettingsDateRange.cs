/*
 * Holds a column's optional date-time range filter on top of the base column settings, and moves
 * it between memory, display text and an XML settings element. Filter hands the range object
 * itself to callers, while FilterAsString renders it for display and returns an empty string when
 * no range is set. Merge takes the range from another settings object of the same class and
 * reports whether anything changed, counting changes the base reports too. Serialize writes one
 * element per column carrying the class name, the Show flag and, only when a range exists, from
 * and till attributes. Deserialize reads that element back and rejects it unless its class
 * attribute names this type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace DrabeTix.Art.Repository.Gui.Retrieval
{
	public class ColumnSettingsDateRange : ColumnSettings
	{
		/// <summary>
		/// Null means no date filter; each member below treats null as the empty case.
		/// </summary>
		private DateTimeRange dateTimeRange = null;

		public DateTimeRange DateTimeRange
		{
			get { return dateTimeRange; }
			set { dateTimeRange = value; }
		}

		/// <summary>
		/// The cast picks the dictionary overload of the base constructor, since a bare null would
		/// match both two-argument overloads.
		/// </summary>
		public ColumnSettingsDateRange(string name)
			: base(name, (Dictionary<string, string>)null)
		{
		}

		public ColumnSettingsDateRange(String name, Dictionary<string, string> dictionary)
			: base(name, dictionary)
		{

		}

		public ColumnSettingsDateRange(string name, string displayName)
			: base(name, displayName)
		{
		}

		internal override object Filter()
		{
			return dateTimeRange;
		}

		internal override string FilterAsString()
		{
			// Both ends are shown as short date plus short time in the current culture.
			return dateTimeRange == null ? string.Empty : "from " + dateTimeRange.From.ToShortDateString() + " " + dateTimeRange.From.ToShortTimeString()
				+ " till " + dateTimeRange.Till.ToShortDateString() + " " + dateTimeRange.Till.ToShortTimeString();
		}

		public override object Clone()
		{
			// The range is cloned so that later changes to the copy or the original do not affect
			// the other.
			return new ColumnSettingsDateRange(Name, DisplayName) { Show = this.Show, dateTimeRange = this.dateTimeRange == null ? null : (DateTimeRange)this.dateTimeRange.Clone() };
		}

		public override bool Merge(ColumnSettings newSettings)
		{
			if (newSettings == null)
				throw new ArgumentNullException("newSettings");

			bool modified = base.Merge(newSettings);

			// The cast throws InvalidCastException if newSettings is a different ColumnSettings
			// subclass, so callers must merge like with like.
			ColumnSettingsDateRange newSetting = (ColumnSettingsDateRange)newSettings;
			if (this.dateTimeRange == null)
			{
				if (newSetting.dateTimeRange != null)
				{
					// The reference is taken as is, not cloned, so both settings objects then
					// share one range instance.
					this.dateTimeRange = newSetting.dateTimeRange;
					modified = true;
				}
			}
			else
			{
				// A nonzero CompareTo result replaces the range and marks the merge as modified.
				if (this.dateTimeRange.CompareTo(newSetting.dateTimeRange) != 0)
				{
					this.dateTimeRange = newSetting.dateTimeRange;
					modified = true;
				}
			}
			return modified;
		}

		public override void Deserialize(XmlNode parentNode)
		{
			if (parentNode == null)
				throw new ArgumentNullException("parentNode");

			// Defaults are reset first, so a missing element or missing attributes leave Show true
			// and no range instead of values from an earlier load.
			Show = true;
			DateTimeRange = null;

			string columnName = ColumnSettings.GetXmlCompatibleName(Name);
			XmlNode node = parentNode[columnName];
			if (node != null)
			{
				XmlAttribute typeAttribute = node.Attributes[RetrievalSettings.classAttributeName];
				if (typeAttribute == null)
					throw new ArgumentOutOfRangeException("parentNode", "ClassAttribute must exist");

				// The class attribute must equal this runtime type's name, so a column stored by
				// another settings class under the same element name is rejected.
				if (typeAttribute.InnerText != this.GetType().Name)
					throw new ArgumentOutOfRangeException("parentNode", "ClassAttribute does not match");

				XmlAttribute showAttribute = node.Attributes[RetrievalSettings.showAttributeName];
				if (showAttribute != null)
				{
					Show = Convert.ToBoolean(showAttribute.InnerText);
				}

				XmlAttribute fromAttribute = node.Attributes[RetrievalSettings.fromAttributeName];
				XmlAttribute tillAttribute = node.Attributes[RetrievalSettings.tillAttributeName];
				// A range is built only when both ends are present; a lone from or till is
				// ignored.
				if (fromAttribute != null && tillAttribute != null)
				{

					try
					{
						// If either value fails to parse, the FormatException is swallowed and the
						// range stays null from the reset above.
						DateTime from = Convert.ToDateTime(fromAttribute.InnerText);
						DateTime till = Convert.ToDateTime(tillAttribute.InnerText);

						this.dateTimeRange = new DateTimeRange(from, till);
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

			// An existing element is reused, so repeated saves update attributes in place instead
			// of adding duplicates.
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

			// bool.ToString writes True or False, the form Convert.ToBoolean reads back in
			// Deserialize.
			isSortedAttribute.InnerText = Show.ToString();

			XmlAttribute fromAttribute = node.Attributes[RetrievalSettings.fromAttributeName];
			XmlAttribute tillAttribute = node.Attributes[RetrievalSettings.tillAttributeName];
			// With no range, stale from and till attributes are removed so a later Deserialize
			// does not restore an old filter.
			if (dateTimeRange == null)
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

				// Values are written with DateTime.ToString in the current culture, which is also
				// the culture Convert.ToDateTime uses when reading them back.
				fromAttribute.InnerText = this.dateTimeRange.From.ToString();
				tillAttribute.InnerText = this.dateTimeRange.Till.ToString();
			}

		}
	}
}
