/*
 * A typed collection of Annotation nodes kept under an "annotations" container element of a data
 * node. The typed members pass straight to the base container collection, and OnValidate turns
 * away any element that is not an Annotation. The string indexer finds an annotation by its key
 * attribute with an XPath query on the container element, then turns the found XML node back into
 * a DataNode through the data pool.
 */
using System;
using System.Xml;
using System.Diagnostics;

namespace DrabeTix.Data.Xml
{
    /// <summary>
    /// Summary description for AnnotationCollection.
    /// </summary>
    [DebuggerDisplay("{Count} annotations.")]
    [DebuggerTypeProxy(typeof(AnnotationCollection.AnnotationCollectionDebugView))]
    public class AnnotationCollection : DataNodeXmlContainerCollection
	{
		internal AnnotationCollection(DataPool dataPool,DataNode containerDataNode) :
			base(dataPool,containerDataNode,"annotations")
		{
			
		}

		public int Add(Annotation element)
		{
			return base.Add(element);
		}

		public Annotation this[int index]
		{
			get { return (Annotation) base[index]; }
			set { base[index] = value; }
		}

		public void Remove(Annotation element)
		{
			base.Remove(element);
		}

		public Annotation this[string key]
		{
			get
			{
                // With no container element there is nothing to search, so any key gives null.
                if (this.xmlContainerNode == null) return null;
				// Only the first child whose key attribute matches is found, so later annotations
				// with a duplicate key are out of reach of this indexer.
				System.Xml.XmlNode annotationNode = this.xmlContainerNode.SelectSingleNode(
					String.Format("annotation[@key='{0}']", key));
				if (annotationNode == null) return null;
				return (Annotation) this.dataPool.XmlToDataNode(annotationNode);
			}
			// Replaces the first annotation with the given key in place, or appends the value when
			// there is no container or no match. The key argument only picks the node to replace;
			// the new annotation's own key attribute is not compared with it.
			set
			{
				if (this.xmlContainerNode == null)
				{
					this.Add(value);
					return;
				}
				System.Xml.XmlNode annotationNode = this.xmlContainerNode.SelectSingleNode(
					String.Format("annotation[@key='{0}']", key));
				if (annotationNode == null)
				{
					this.Add(value);
					return;
				}
				// ReplaceChild keeps the old annotation's position among its siblings.
				this.xmlContainerNode.ReplaceChild(value.InnerXmlNode,annotationNode);
			}
		}

		public bool Contains(Annotation element)
		{
			return base.Contains(element);
		}

		public int IndexOf(Annotation element)
		{
			return base.IndexOf(element);
		}

		public void Insert(int index, Annotation element)
		{
			base.Insert(index,element);
		}

		protected override void OnValidate(object element)
		{
			base.OnValidate (element);
			if(!(element is Annotation))
				throw new ArgumentException("Element is not of type Annotation.");
		}

		#region Inner class AnnotationCollectionDebugView

		private class AnnotationCollectionDebugView
		{
			private AnnotationCollection sourceCollection;

			public AnnotationCollectionDebugView(AnnotationCollection sourceCollection)
			{
				this.sourceCollection = sourceCollection;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
			public Annotation[] Annotations
			{
				// Copies the items into a typed array so the debugger lists each annotation
				// directly, with the array level itself hidden.
				get { return (Annotation[]) this.sourceCollection.ToArray(typeof(Annotation)); }
			}
		}

		#endregion
	}
}
