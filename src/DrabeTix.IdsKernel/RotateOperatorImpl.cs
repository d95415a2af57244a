/*
 * Gives a rotate operator its angle as an integer held in an IInt parameter; the property reads
 * and writes that parameter directly, with no range check here.
 */
namespace DrabeTix.IdsKernel
{
    internal class RotateOperatorImpl : OperatorImpl, IRotateOperator
    {

        public virtual int ParamAngle
        {
            get
            {
                return ((IInt)(Params.At(4501))).Value; 
            }
            set 
            { 
                ((IInt)(Params.At(4501))).Value = value;
            }
        } // property

    } // class RotateOperatorImpl
} // namespace DrabeTix.IdsKernel
