/*
 * Stores a text watermark (text, position, angle, foreground and background colour, font) as an
 * XML string kept in SourceObject, and exposes each part as a model attribute. OnInitAttributes
 * declares the attributes and their initial values. Reads go through
 * OnReadAttributeValueFromSource, which reparses the XML string each time and maps one element or
 * attribute to a .NET value. Writes go through OnWriteAttributeValueToSource, which loads the
 * current string into the shared xmlDoc, creates or updates only the nodes for that one attribute,
 * and serializes the document back into XmlString. Any earlier content is kept across writes.
 */
using System;
using System.Drawing;
using System.Xml;

using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.DataDict.WS
{
    public class Watermark : WSAbstractModelItem, IWatermark
    {
		/// <summary>
		/// Element and attribute names of the stored XML, shared by the read and write paths so
		/// that both use the same layout.
		/// </summary>
		private const string elementWatermark	= "watermark";
		private const string elementText		= "text";
		private const string elementFont		= "font";
		private const string elementPlacement	= "placement";
		private const string elementColor		= "color";
		private const string elementBackground	= "background";
		private const string elementForeground	= "foreground";
		
		private const string attrPositionX		= "positionX";
		private const string attrPositionY		= "positionY";
		private const string attrAngle			= "angle";
		private const string attrR				= "r";
		private const string attrG				= "g";
		private const string attrB				= "b";
		private const string attrAlpha			= "alpha";
		private const string attrFace			= "face";
		private const string attrHeight			= "height";
		private const string attrBold			= "bold";
		private const string attrItalic			= "italic";
		private const string attrUnderline		= "underline";
		private const string attrStrikeOut		= "strikeOut";
		private const string attrCharSet		= "charSet";
		private const string attrVersion		= "version";

		/// <summary>
		/// A single document reused by every read and write. Each LoadXml replaces its previous
		/// content.
		/// </summary>
		XmlDocument xmlDoc;
		public Watermark()
			: base()
		{
			xmlDoc = new XmlDocument();
			// With no resolver, LoadXml does not fetch external DTDs or entities that the stored
			// XML might reference.
			xmlDoc.XmlResolver = null;
		}
		
		public Watermark(string xmlString)
			: base(xmlString)
		{
			xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
		}

		#region IWatermark implementation
		public string Text
		{
			get { return GetAttributeValue("Text") as string; }
			set { SetAttributeValue("Text", value); }
		}
		
		public Point Position
		{
			get { return (Point)GetAttributeValue("Position"); }
			set { SetAttributeValue("Position", value); }
		}

		public int Angle
		{
			get { return (int)GetAttributeValue("Angle"); }
			set { SetAttributeValue("Angle", value); }
		}

		public Color ForegroundColor
		{
			get { return (Color)GetAttributeValue("ForegroundColor"); }
			set { SetAttributeValue("ForegroundColor", value); }
		}

		public Color BackgroundColor
		{
			get { return (Color)GetAttributeValue("BackgroundColor"); }
			set { SetAttributeValue("BackgroundColor", value); }
		}
		
		public Font Font
		{
			get { return GetAttributeValue("Font") as Font; }
			set { SetAttributeValue("Font", value); }
		}
		#endregion
		
		#region IModelItem implementation
		/// <summary>
		/// A watermark has no identity of its own. Both identifiers read as empty, and assigned
		/// values are ignored.
		/// </summary>
		public override string Identifier
		{
			get { return ""; }
			set {}
		}

		public override string DisplayIdentifier
		{
			get { return ""; }
			set {}
		}

		public override bool Connected
		{
			// A watermark counts as connected only while it has a parent and that parent is
			// connected itself.
			get { return (this.ParentItem != null && this.ParentItem.Connected); }
		}

		#endregion

		/// <summary>
		/// Registers all six attributes as persistent and read/write; only Text is mandatory. The
		/// initial values are an empty text, point (0,0), angle 0, black on white, and a 12-point
		/// generic serif font.
		/// </summary>
		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);

			AbstractAttribute newAttribute = AddAttribute(attributeCollection, "Text");
			newAttribute.InitialValue = String.Empty;
			newAttribute.IsPersistent = true;
			newAttribute.IsMandatory = true;
			newAttribute.Accessibility = Accessibility.ReadWrite;

			newAttribute = AddAttribute(attributeCollection, "Position");
			newAttribute.InitialValue = new Point(0, 0);
			newAttribute.IsPersistent = true;
			newAttribute.IsMandatory = false;
			newAttribute.Accessibility = Accessibility.ReadWrite;

			newAttribute = AddAttribute(attributeCollection, "Angle");
			newAttribute.InitialValue = 0;
			newAttribute.IsPersistent = true;
			newAttribute.IsMandatory = false;
			newAttribute.Accessibility = Accessibility.ReadWrite;

			newAttribute = AddAttribute(attributeCollection, "ForegroundColor");
			newAttribute.InitialValue = Color.Black;
			newAttribute.IsPersistent = true;
			newAttribute.IsMandatory = false;
			newAttribute.Accessibility = Accessibility.ReadWrite;

			newAttribute = AddAttribute(attributeCollection, "BackgroundColor");
			newAttribute.InitialValue = Color.White;
			newAttribute.IsPersistent = true;
			newAttribute.IsMandatory = false;
			newAttribute.Accessibility = Accessibility.ReadWrite;

			newAttribute = AddAttribute(attributeCollection, "Font");
			newAttribute.InitialValue = new System.Drawing.Font(FontFamily.GenericSerif, 12);
			newAttribute.IsPersistent = true;
			newAttribute.IsMandatory = false;
			newAttribute.Accessibility = Accessibility.ReadWrite;
		}
		
		#region IModelItem implementation

		protected override object OnReadAttributeValueFromSource (IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
		{
			// Without a stored XML string no attribute can be read, so null is returned.
			if (XmlString == null || XmlString == String.Empty || XmlString.Length == 0)
			{	// no xml definition available
				return null;
			}

			// The string is reparsed on every call, so the value always reflects the current
			// XmlString.
			xmlDoc.LoadXml(XmlString);
			
			XmlNode nodeWatermark = FindChildNode(xmlDoc, elementWatermark);
			 
			XmlNode nodeChild = null;
			if (nodeWatermark == null)
			{
				return null;
			}
			   
			object result = null;

			switch (modelItemAttribute.SourceName)
			{
				case "Text":
					nodeChild = FindChildNode(nodeWatermark, elementText);
					if (nodeChild == null)
					{
						return null;
					}
					result = nodeChild.InnerText;
					break;

				case "Position":
					nodeChild = FindChildNode(nodeWatermark, elementPlacement);
					if (nodeChild == null)
					{
						return null;
					}
					// A placement element without these attributes yields null, so the initial
					// value applies.
					if (nodeChild.Attributes[attrPositionX] == null || nodeChild.Attributes[attrPositionY] == null)
					{
						return null;
					}
					int x = Convert.ToInt32 (nodeChild.Attributes[attrPositionX].Value);
					int y = Convert.ToInt32 (nodeChild.Attributes[attrPositionY].Value);
					Point position = new Point(x, y);
					result = position;
					break;
				
				// Angle lives on the same placement element as the position, so either can be
				// present without the other.
				case "Angle":
					nodeChild = FindChildNode(nodeWatermark, elementPlacement);
					if (nodeChild == null)
					{
						return null;
					}
					if (nodeChild.Attributes[attrAngle] == null)
					{
						return null;
					}
					result = Convert.ToInt32 (nodeChild.Attributes[attrAngle].Value);
					break;
				
				case "ForegroundColor":
					nodeChild = FindChildNode(nodeWatermark, elementColor);
					if (nodeChild == null)
					{
						return null;
					}
					// Foreground and background are separate children of one shared color element.
					nodeChild = FindChildNode(nodeChild, elementForeground);
					if (nodeChild == null)
					{
						return null;
					}
					result = GetColorFromColorNode(nodeChild);
					break;
				
				case "BackgroundColor":
					nodeChild = FindChildNode(nodeWatermark, elementColor);
					if (nodeChild == null)
					{
						return null;
					}
					nodeChild = FindChildNode(nodeChild, elementBackground);
					if (nodeChild == null)
					{
						return null;
					}
					result = GetColorFromColorNode(nodeChild);
					break;
				
				case "Font":
					nodeChild = FindChildNode(nodeWatermark, elementFont);
					if (nodeChild == null)
					{
						return null;
					}
					// Unlike placement, the font element's attributes are not checked for
					// presence, so a font element must carry face, height, charSet and all four
					// style flags.
					FontStyle style = FontStyle.Regular;
					if (Convert.ToBoolean(nodeChild.Attributes[attrBold].Value)) style |= FontStyle.Bold;
					if (Convert.ToBoolean(nodeChild.Attributes[attrItalic].Value)) style |= FontStyle.Italic;
					if (Convert.ToBoolean(nodeChild.Attributes[attrUnderline].Value)) style |= FontStyle.Underline;
					if (Convert.ToBoolean(nodeChild.Attributes[attrStrikeOut].Value)) style |= FontStyle.Strikeout;
					string name = nodeChild.Attributes[attrFace].Value;
					// The height is parsed as a whole number and widened to float, so a stored
					// "12" gives a 12-point font measured in GraphicsUnit.Point.
					float height = Convert.ToInt64(nodeChild.Attributes[attrHeight].Value);
					byte charSet = Convert.ToByte(nodeChild.Attributes[attrCharSet].Value);
					System.Drawing.Font newFont = new System.Drawing.Font(name, height, style, GraphicsUnit.Point, charSet);
					result = newFont;
					break;

				default:
					result = base.OnReadAttributeValueFromSource (modelItemAttribute, modelItemCollection, readAttributeValueMode);
					break;
			}

			return result;
		}

		protected override void OnWriteAttributeValueToSource (IModelItemAttribute modelItemAttribute, object value)
		{
			// Each call writes just the attribute being set. Nodes belonging to other attributes
			// stay as they were in the loaded document.
			object sourceValue = value;

			// Writing starts from the stored XML string when there is one; the root is created
			// only when absent, with the version attribute and the XML declaration in front of it.
			if (XmlString != null && XmlString.Length > 0)
			{
				xmlDoc.LoadXml(XmlString);
			}
			XmlNode nodeWatermark = FindChildNode(xmlDoc, elementWatermark);
			if (nodeWatermark == null)
			{	// no xml-definition available -> create now
				nodeWatermark = xmlDoc.CreateNode(XmlNodeType.Element, elementWatermark, "...");
				AddXmlAttribute(nodeWatermark, attrVersion, "1.0");
				xmlDoc.AppendChild(nodeWatermark);
				XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
				xmlDoc.InsertBefore(xmldecl, xmlDoc.DocumentElement);
			}

			if (modelItemAttribute.SourceName == "Text")
			{
				AddXmlChildNode(nodeWatermark, elementText, sourceValue as string);
			}
			
			if (modelItemAttribute.SourceName == "Position")
			{
				Point position = (Point)sourceValue;
				// AddXmlChildNode reuses an existing placement element, so writing the position
				// keeps any angle already stored there, and the same holds the other way round.
				XmlNode nodePlacement = AddXmlChildNode(nodeWatermark, elementPlacement, null);
				AddXmlAttribute(nodePlacement, attrPositionX, position.X.ToString());
				AddXmlAttribute(nodePlacement, attrPositionY, position.Y.ToString());
			}
			
			if (modelItemAttribute.SourceName == "Angle")
			{
				XmlNode nodePlacement = AddXmlChildNode(nodeWatermark, elementPlacement, null);
				AddXmlAttribute(nodePlacement, attrAngle, ((int)sourceValue).ToString());
			}

			if (modelItemAttribute.SourceName == "ForegroundColor")
			{
				Color color = (Color)sourceValue;
				// The color element is shared, so writing the foreground leaves an existing
				// background child untouched.
				XmlNode nodeColor = AddXmlChildNode(nodeWatermark, elementColor, null);
				nodeColor = AddXmlChildNode(nodeColor, elementForeground, null);
				AddXmlAttribute(nodeColor, attrR, color.R.ToString());
				AddXmlAttribute(nodeColor, attrG, color.G.ToString());
				AddXmlAttribute(nodeColor, attrB, color.B.ToString());
				AddXmlAttribute(nodeColor, attrAlpha, color.A.ToString());
			}
			
			if (modelItemAttribute.SourceName == "BackgroundColor")
			{
				Color color = (Color)sourceValue;
				XmlNode nodeColor = AddXmlChildNode(nodeWatermark, elementColor, null);
				nodeColor = AddXmlChildNode(nodeColor, elementBackground, null);
				AddXmlAttribute(nodeColor, attrR, color.R.ToString());
				AddXmlAttribute(nodeColor, attrG, color.G.ToString());
				AddXmlAttribute(nodeColor, attrB, color.B.ToString());
				AddXmlAttribute(nodeColor, attrAlpha, color.A.ToString());
			}

			if (modelItemAttribute.SourceName == "Font")
			{
				Font font = (Font)sourceValue;
				XmlNode nodeFont = AddXmlChildNode(nodeWatermark, elementFont, null);
				AddXmlAttribute(nodeFont, attrFace, font.Name);
				// Convert.ToInt64 rounds the float size to the nearest integer, with ties going to
				// even. A 10.5-point font is stored as "10" and reads back as 10 points; 11.5 is
				// stored as "12".
				AddXmlAttribute(nodeFont, attrHeight, Convert.ToInt64(font.Size).ToString());
				AddXmlAttribute(nodeFont, attrBold, font.Bold ? "true" : "false");
				AddXmlAttribute(nodeFont, attrItalic, font.Italic ? "true" : "false");
				AddXmlAttribute(nodeFont, attrUnderline, font.Underline ? "true" : "false");
				AddXmlAttribute(nodeFont, attrStrikeOut, font.Strikeout ? "true" : "false");
				// GdiCharSet is stored as its integer value and read back with Convert.ToByte.
				AddXmlAttribute(nodeFont, attrCharSet, ((int)font.GdiCharSet).ToString());
			}
			
            // Serializing the whole document keeps the XML declaration and every other watermark
            // node in the stored string.
            this.XmlString = xmlDoc.InnerXml;
		}
		#endregion
		
        #region IModelObject implementation
		/// <see cref="AlraVia.Cafe.Model.IModelObject.TypeText"></see>
		public override string TypeText { get { return DorraTec.GetString ("DisplayType.Watermark"); } }
		#endregion

		#region WSObject
		/// <summary>
		/// The XML text is the item's source object. Values that are not strings read as null,
		/// which the read path treats as no definition.
		/// </summary>
		public string XmlString
		{
			get { return this.SourceObject as string; }
			set { this.SourceObject = value; }
		}
		#endregion
		
		#region private methods
		/// <summary>
		/// Each channel must be an integer from 0 to 255, or FromArgb throws. For example, r=255,
		/// g=0, b=0 and alpha=128 give a half-transparent red.
		/// </summary>
		private Color GetColorFromColorNode(XmlNode colorNode)
		{
			int red = Convert.ToInt32(colorNode.Attributes[attrR].Value);
			int green = Convert.ToInt32(colorNode.Attributes[attrG].Value);
			int blue = Convert.ToInt32(colorNode.Attributes[attrB].Value);
			int alpha = Convert.ToInt32(colorNode.Attributes[attrAlpha].Value);
			Color color = System.Drawing.Color.FromArgb(alpha, red, green, blue);
			return color;
		}
		
		/// <summary>
		/// Returns the existing child when there is one, so repeated writes update nodes in place
		/// instead of duplicating them. A null innerText leaves any existing text untouched.
		/// </summary>
		private XmlNode AddXmlChildNode(XmlNode parentNode, string nodeName, string innerText)
		{
			XmlNode childNode = FindChildNode(parentNode, nodeName);
			if (childNode == null)
			{	// not yet available -> create now
				childNode = xmlDoc.CreateNode(XmlNodeType.Element, nodeName, null);
				if (innerText != null)
				{
					childNode.InnerText = innerText;
				}
				parentNode.AppendChild(childNode);
			}
			else
			{
				if (innerText != null)
				{
					childNode.InnerText = innerText;
				}
			}
			return childNode;
		}

 		/// <summary>
 		/// Creates the attribute if it is missing and otherwise overwrites its value, so each name
 		/// appears at most once per node.
 		/// </summary>
 		private void AddXmlAttribute(XmlNode node, string attrName, string attrValue)
		{
			XmlAttribute attr = FindAttribute(node, attrName);
			if (attr == null)
			{	// not yet available -> create now
				attr = xmlDoc.CreateAttribute(attrName);
				attr.Value = attrValue;
				node.Attributes.Append (attr);
			}
			else
			{
				attr.Value = attrValue;
			}
		}

		/// <summary>
		/// Searches only direct children by name and returns the first match, or null when none
		/// matches.
		/// </summary>
		private XmlNode FindChildNode(XmlNode node, string nodeName)
		{
			foreach (XmlNode item in node.ChildNodes)
			{
				if (item.Name == nodeName)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Linear search by attribute name; returns null when the node has no attribute with that
		/// name.
		/// </summary>
		private XmlAttribute FindAttribute(XmlNode node, string attrName)
		{
			foreach (XmlAttribute item in node.Attributes)
			{
				if(item.Name == attrName)
				{
					return item;
				}
			}
			return null;
		}
		#endregion
    }
}
