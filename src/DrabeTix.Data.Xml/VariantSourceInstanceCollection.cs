using System;
using System.Xml;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Die VariantSourceInstanceCollection ist die Collection von VariantSourceInstance-Instanzen einer Variantencontainer.Instance.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{Count} source instances.")]
	public class VariantSourceInstanceCollection : DataNodeXmlContainerCollection
	{
		#region Konstruktion
		/// <summary>
		/// Erzeugt die Collection als Tochter des angebenen Elternknotens.
		/// </summary>
		/// <param name="dataPool">Der zugehörige Daten-Pools.</param>
		/// <param name="containerDataNode">Der Elternknoten.</param>
		internal VariantSourceInstanceCollection
			(DataPool dataPool, DataNode containerDataNode)
			: base(dataPool, containerDataNode, "variantInstances")
		{
		}
		#endregion

		#region Methoden
		/// <summary>
		/// Fügt der Sammlung ein neues VariantSourceInstance-Element hinzu.
		/// </summary>
		/// <param name="element">Das hinzuzufügende VariantSourceInstance-Element.</param>
		/// <returns>Die Position des neu hinzugefügten VariantSourceInstance-Elements in der Sammlung.</returns>
		public new int Add(VariantSourceInstance element)
		{
			// Variant names must be unique within the collection; a duplicate throws before
			// anything is added.
			if (this[element.VariantName] != null)
				throw new Exception(string.Format(
					 "Adding variant instance failed, variant named '{0}' already exists.", element.VariantName));

			return base.Add(element);
		}

		/// <summary>
		///	<see cref="DataNodeXmlContainerCollection.this[int]"/>
		///	</summary>
		/// <param name="index"><see cref="DataNodeXmlContainerCollection.this[int]"/></param>
		/// <returns><see cref="DataNodeXmlContainerCollection.this[int]"/></returns>
		public new VariantSourceInstance this[int index]
		{
			get { return (VariantSourceInstance)base[index]; }
			set { base[index] = value; }
		}

		/// <summary>
		/// Entfernt das VariantSourceInstance-Element aus der Sammlung.
		/// </summary>
		/// <param name="element">Das zu entfernende VariantSourceInstance-Element.</param>
		public void Remove(VariantSourceInstance element)
		{
			base.Remove(element);
		}

		/// <summary>
		///	Liefert oder setzt das VariantSourceInstance-Element mit dem angegebenen Variantennamen.
		///	</summary>
		///	<param name="variantName">Der Variantenname.</param>
		///	<returns>Das Element oder null, falls keines existiert.</returns>
		public new VariantSourceInstance this[string variantName]
		{
			get
			{
				// No container node yet means no children, so lookup returns null.
				if (xmlContainerNode == null)
					return null;
				
				XmlNode xmlNode =
					 FindVariantNode(variantName);

				if (xmlNode == null)
					return null;
				
				return (VariantSourceInstance)dataPool.XmlToDataNode(xmlNode);
			}
			set
			{
				// A null or empty name is rejected on write even though reads treat null as an
				// empty name.
				if (string.IsNullOrEmpty(variantName))
					throw new ArgumentException("Setting variant instance failed, argument variantName must not be null or empty.");

				//Existiert noch keine Sammlung, wird das Element angehängt
				if (xmlContainerNode == null)
				{
					// Add also checks for duplicates, so a value whose own name already exists
					// still throws.
					Add(value);
					return;
				}

				//Sonst fügen wir das neue Element anstelle des alten ein
				XmlNode xmlNode =
					 FindVariantNode(variantName);

				// A name that is not found results in an append instead of a replacement.
				if (xmlNode == null)
				{
					Add(value);
					return;
				}
				else
					xmlContainerNode.ReplaceChild(value.InnerXmlNode, xmlNode);
			}
		}

		/// <summary>
		/// Sucht den Kindknoten mit dem angegebenen Variantennamen.
		/// </summary>
		/// <param name="variantName">Der Variantenname.</param>
		/// <returns>Der gefundene Knoten oder null.</returns>
		private XmlNode FindVariantNode(string variantName)
		{
			// Null is matched as an empty variantName attribute; elements without that attribute
			// are never matched.
			string name = variantName ?? string.Empty;

			foreach (XmlNode childNode in xmlContainerNode.ChildNodes)
			{
				XmlElement element = childNode as XmlElement;
				if (element != null && element.HasAttribute("variantName") && element.GetAttribute("variantName") == name)
					return element;
			}

			return null;
		}

		/// <summary>
		/// Prüft, ob das VariantSourceInstance-Element in der Sammlung enthalten ist.
		/// </summary>
		/// <param name="element">Das VariantSourceInstance-Element, das in der Sammlung lokalisiert werden soll.</param>
		/// <returns>true, falls das VariantSourceInstance-Element in der Sammlung enthalten ist, andernfalls false.</returns>
		public bool Contains(VariantSourceInstance element)
		{
			return base.Contains(element);
		}

		/// <summary>
		/// Gibt den Index des angegebenen VariantSourceInstance-Elements in der Sammlung zurück.
		/// </summary>
		/// <param name="element">Das VariantSourceInstance-Element, dessen Index zurückgegeben wird.</param>
		/// <returns>Der Index des angegebenen VariantSourceInstance-Elements. Wenn das Element nicht gefunden wird, wird -1 zurückgegeben.</returns>
		public int IndexOf(VariantSourceInstance element)
		{
			return base.IndexOf(element);
		}

		/// <summary>
		/// Fügt das VariantSourceInstance-Element an der angegebenen Position in die Sammlung ein.
		/// </summary>
		/// <param name="index">Der nullbasierte Index, an dem das VariantSourceInstance-Element eingefügt werden soll.</param>
		/// <param name="element">Das einzufügende VariantSourceInstance-Element.</param>
		public new void Insert(int index, VariantSourceInstance element)
		{
			// The same uniqueness rule as in Add applies to insertion at a position.
			if (this[element.VariantName] != null)
				throw new Exception(string.Format(
					 "Inserting variant instance failed, variant named '{0}' already exists.", element.VariantName));

			base.Insert(index, element);
		}

		/// <summary>
		/// Prüft, ob das Objekt vom Typ VariantSourceInstance ist.
		/// </summary>
		/// <param name="element">Das Objekt, das überprüft werden soll.</param>
		protected override void OnValidate(object element)
		{
			base.OnValidate(element);

			// The base check runs first, then the element must be a VariantSourceInstance.
			if (!(element is VariantSourceInstance))
				throw new ArgumentException("Element is not of type VariantSourceInstance.");
		}
		#endregion
	}
}
