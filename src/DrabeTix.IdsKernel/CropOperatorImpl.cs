/*
 * Gives a crop operator its tolerance value, held as an IFloat parameter of the operator under a
 * fixed id; get and set pass straight through to that parameter.
 */
namespace DrabeTix.IdsKernel
{
    internal class CropOperatorImpl : OperatorImpl, ICropOperator
    {

        public virtual double Tolerance
        {
            get
            {
                return ((IFloat)(Params.At(4511))).Value; 
            }
            set 
            { 
                ((IFloat)(Params.At(4511))).Value = value;
            }
        } // property

    } // class CropOperatorImpl
} // namespace DrabeTix.IdsKernel
