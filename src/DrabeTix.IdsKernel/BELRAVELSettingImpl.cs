/*
 * Exposes one boolean setting of a BELRAVEL setting node, ParamCreatePageData, which is stored in
 * the node's parameter list under a fixed id and read or written through its IBool parameter
 * object.
 */
namespace DrabeTix.IdsKernel
{
    using System.Runtime.InteropServices;

    internal class BELRAVELSettingImpl : NodeImpl, ISCESetting
    {

        public virtual bool ParamCreatePageData
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return ((IBool)(Params.At(8084))).Value; 
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set 
            { 
                ((IBool)(Params.At(8084))).Value = value;
            }
        } // property

    } // class BELRAVELSettingImpl
} // namespace DrabeTix.IdsKernel
