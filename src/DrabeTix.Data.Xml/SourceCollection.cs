/*
 * A typed view over a DataNodeXmlContainerCollection whose items sit under a "sources" container
 * element. The typed Add, Remove, Insert, IndexOf and Contains pass straight to the base, and
 * OnValidate rejects anything that is not a Source. The string indexer looks sources up by Id,
 * which each Source reads from its instance, and Select filters by variant name through the same
 * instances.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics;


namespace DrabeTix.Data.Xml 
{	
	[DebuggerDisplay("{Count} sources.")]
	[DebuggerTypeProxy(typeof(SourceCollectionDebugView))]
	public class SourceCollection : DataNodeXmlContainerCollection 
	{
		internal SourceCollection(DataPool dataPool, DataNode containerDataNode) : 
			base(dataPool, containerDataNode, "sources")
		{}
		
		public int Add(Source element) 
		{
			return base.Add(element);
		}

		public new Source this[int index] 
		{
			get 
            {
                return (Source)base[index];
            }
			set 
            {
                base[index] = value;
            }
		}

		public void Remove(Source element) 
		{
			base.Remove(element);
		}
		
		
		public Source this[string id]
		{
			get 
			{ 
				// With no container element nothing is stored yet, so lookup yields null and the
				// setter below falls back to Add.
				if (xmlContainerNode == null)
				{
					return null;
				}
				for (int i=0;i<Count;i++)
				{
					// Linear scan returning the first match for a duplicate Id; reading each Id
					// resolves the instance, so one with an unregistered guid throws.
					if (this[i].Id == id) {
						return this[i];
					}
				}
				return null;
			}
			set {
				if (xmlContainerNode == null)
				{
					Add(value);
					return;
				}
				
				// An existing entry is replaced in place so its position is kept; otherwise the
				// value is appended.
				Source element = this[id];
				if (element != null) {
					this[IndexOf(element)] = value;
				} else {
                    Add(value);
                }
			}
		}
		
		public bool Contains(Source element) 
		{
			return base.Contains(element);
		}

	
		public int IndexOf(Source element) 
		{
			return base.IndexOf(element);
		}

		public void Insert(int index, Source element) 
		{
			base.Insert(index, element);
		}


        protected override void OnValidate(object element)
        {
            // Base checks run before the type check.
            base.OnValidate(element);

            if (!(element is Source))
            {
                throw new ArgumentException("Element is not of type Source.");
            }
        }

        public Source[] Select(string variantName)
        {
            List<Source> sources = new List<Source>();
            foreach (Source source in this)
            {
                IInst instance = source.Instance;
                if (instance == null)
                {
                    throw new Exception(string.Format("Source pointer (guid={0}) is empty.", source.Guid.ToString()));
                }

                // A page instance matches when SelectInstance finds a variant by that name; any
                // other ISource matches when its VariantName equals variantName exactly.
                if (instance is PageInstance && ((PageInstance)instance).SelectInstance(variantName) != null)
                {
                    sources.Add(source);
                }
                else if (instance is ISource && ((SourceInstance)instance).VariantName == variantName)
                {
                    sources.Add(source);
                }
            }
            return sources.ToArray();
        }

		private class SourceCollectionDebugView
		{
			private SourceCollection sourceCollection;
			public SourceCollectionDebugView(SourceCollection sourceCollection)
			{
				this.sourceCollection = sourceCollection;
			}

			/// <summary>
			/// RootHidden shows the sources directly instead of one nested array node.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
			public Source[] Sources
			{
				get { return (Source[])sourceCollection.ToArray(typeof(Source)); }
			}
		}
    }
}
