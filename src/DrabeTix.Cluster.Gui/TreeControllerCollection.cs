/*
 * Holds the child controllers of one container node and reports changes to the tree. Items added
 * through Add, Insert or the name indexer get the container as Parent and raise OnChildInserted on
 * their own TreeController. Removals raise OnChildRemoved, and Clear raises OnCleared on the
 * container's TreeController.
 */
using System.Collections;
namespace DrabeTix.Cluster.Gui
{
	public class TreeControllerCollection: CollectionBase
	{
		/// <summary>
		/// The owning node: every inserted child gets it as Parent, and it is passed to OnCleared.
		/// </summary>
		private ITreeNodeController container;
    
		public TreeControllerCollection(ITreeNodeController container)
		{
			this.container = container;
		}

		public int Add(ITreeNodeController value)
		{
			return List.Add(value);
		}
    
		public void Remove(ITreeNodeController value)
		{
			List.Remove(value);
		}
		public ITreeNodeController this[int index]
		{
			get
			{
				return (ITreeNodeController) InnerList[index];
			}
			// Writes InnerList directly, which bypasses the CollectionBase hooks, so the value is
			// not validated, gets no Parent and sends no tree notification.
			set
			{
				InnerList[index] = value;
			}
		}

		public ITreeNodeController this[string name]
		{
			get
			{
				for(int i=0;i<Count;i++)
					if(this[i].Name == name)
						return this[i];
				return null;
			}
			// A matching Name is replaced through the int indexer, which skips the insert hook;
			// with no match the value goes through Add, which sets Parent and notifies.
			set
			{
				for(int i=0;i<Count;i++)
					if(this[i].Name == name)
					{
						this[i]=value;
						return;
					}
				Add(value);
			}
		}


		public bool Contains(ITreeNodeController value)
		{
			return InnerList.Contains(value);
		}

		public int IndexOf(ITreeNodeController value)
		{
			return InnerList.IndexOf(value);
		}

		public void Insert(int index, ITreeNodeController value)
		{
			List.Insert(index, value);
		}

		protected override void OnInsertComplete (int index, object value)
		{
			base.OnInsertComplete(index,value);
			ITreeNodeController node = (ITreeNodeController)value;
			node.Parent = container;
			node.TreeController.OnChildInserted(node.Parent,index,node); 
		}
    
		protected override void OnRemoveComplete(int index, object value) 
		{
			base.OnRemoveComplete(index,value);
			ITreeNodeController node = (ITreeNodeController)value;
			node.TreeController.OnChildRemoved(node.Parent,index,node); 
		}

		protected override void OnClearComplete() 
		{
			base.OnClearComplete();
			container.TreeController.OnCleared(container); 
		}

		/// <summary>
		/// Runs before List changes; the base call rejects null.
		/// </summary>
		protected override void OnValidate(object value) 
		{
			base.OnValidate(value);
			if(! (value is ITreeNodeController) ) 
			{
				throw new System.ArgumentException("Value must be of type ITreeNodeController.");
			}
		}
	}
}
