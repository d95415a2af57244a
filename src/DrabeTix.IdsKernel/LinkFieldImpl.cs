/*
 * Reads and rewrites a link field's target through Module1 helpers, calling GC.KeepAlive(this)
 * after each so this object stays reachable until they finish; the used-zone setting is an int
 * parameter cast to an enum.
 */
using System;

namespace DrabeTix.IdsKernel
{
internal class LinkFieldImpl : FieldImpl, ILinkField
{
	#region ILinkField Members
	
	public virtual unsafe IField Target
	{
		get 
		{ 
			ILinkField __ret = Module1.MarshalLinkField( Module1.GetLinkObject( Module1.LinkField( this )));
			GC.KeepAlive(this);
			
			return __ret;
		}
		
		set 
		{ 
			Module1.SetLink( Module1.LinkField( this ), Module1.GetItem( value ));
			GC.KeepAlive(this);
		}
	}
	
	public virtual LinkFieldUsedZone ParamUsedZone
	{
		get { return (LinkFieldUsedZone) (Params.At(5371) as IInt).Value; }
		
		set { (Params.At(5371) as IInt).Value = (int)value; }
	}
	
	#endregion
}
}
