using System;
using System.Collections;using DrabeTix.Collections;

namespace DrabeTix.Cluster
{
	/// <summary>
	/// Represents a cloneable <see cref="OperationType"/> dictionary for remoting which can be indexed by string keys.
	/// </summary>
	[Serializable]
	public class OperationTypeDictionary : Collections.MarshalByRefDictionaryWithEvents<string,OperationType>, ICloneable
	{
		#region ICloneable Members

		public virtual object Clone()
		{
			OperationTypeDictionary newTypes;

			// The lock makes the copy a consistent snapshot while other threads change the
			// dictionary.
			lock(Dictionary.SyncRoot)
			{
				newTypes=new OperationTypeDictionary();
				foreach (DictionaryEntry de in InnerHashtable)
				{
					// Each OperationType is cloned, so changes to the copy do not affect this
					// dictionary's entries.
					newTypes[(string)de.Key]=(OperationType)((ICloneable)de.Value).Clone();
				}
				return newTypes;
			}
		}

		#endregion
	}
}
