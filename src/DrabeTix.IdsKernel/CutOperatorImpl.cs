/*
 * Exposes a cut operator's zone rectangle and reference corner, both kept as parameters of the
 * operator. Zone and GetZone read the same IBox parameter: Zone returns its Rectangle value and
 * GetZone returns the parameter object itself.
 */
namespace DrabeTix.IdsKernel
{
    using System.Drawing;
    using System.Runtime.InteropServices;

    internal partial class CutOperatorImpl : OperatorImpl, ICutOperator
    {

        public virtual Rectangle Zone
        {
            get
            {
                return ((IBox)(Params.At(2020))).Value; 
            }
            set 
            { 
                ((IBox)(Params.At(2020))).Value = value;
            }
        } // property


        public virtual BoxRefPoint ParamReferenceCorner
        {
            get
            {
                // The corner is stored as an IInt and cast to BoxRefPoint; this property has no
                // setter.
                return (BoxRefPoint)((IInt)(Params.At(2037))).Value; 
            }
        } // property


        public virtual IBox GetZone()
        {
            return (IBox)(Params.At(2020)); 
        } // GetZone


        public virtual void SetZone(Rectangle zone, BoxRefPoint refpoint, [MarshalAs(UnmanagedType.U1)] bool bVerifyAndNotify)
        {
            // Splits the rectangle into X, Y, Width and Height and forwards them, with refpoint
            // and the flag, to the six-argument SetZone overload of this class.
            this.SetZone(zone.X, zone.Y, zone.Width, zone.Height, refpoint, bVerifyAndNotify);
        } // SetZone

    } // class CutOperatorImpl
} // namespace DrabeTix.IdsKernel
