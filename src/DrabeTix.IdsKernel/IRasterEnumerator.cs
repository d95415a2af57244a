/*
 * A node that is also enumerable. It holds IRaster items that are added and removed one at a time,
 * cleared by DClear and reported through an Empty flag.
 */
using System.Collections;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	public interface IRasterEnumerator : System.Collections.IEnumerable, INode
	{
		#region Add
		void Add(IRaster raster);
		#endregion
		
		#region Remove
		void Remove(IRaster raster);
		#endregion
		
		#region DClear
		void DClear();
		#endregion
		
		#region Empty
		bool Empty {[return: MarshalAs(UnmanagedType.U1)] get;}
		#endregion
	}
}
