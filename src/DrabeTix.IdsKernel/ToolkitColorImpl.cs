/*
 * Holds a toolkit colour operator's ParamIppSelection and ParamRspFile strings as IString
 * parameters, and gives access to the image selector child that supplies its test documents.
 */
namespace DrabeTix.IdsKernel
{
    internal class ToolkitColorImpl : OperatorImpl, IToolkitColor
    {

        public virtual string ParamIppSelection
        {
            get
            {
                return ((IString)(Params.At(7369))).Value; 
            }
            set 
            { 
                ((IString)(Params.At(7369))).Value = value;
            }
        } // property


        public virtual string ParamRspFile
        {
            get
            {
                return ((IString)(Params.At(4787))).Value; 
            }
            set 
            { 
                ((IString)(Params.At(4787))).Value = value;
            }
        } // property


        public virtual IImageSelector TestDocuments
        {
            get
            {
                // Uses child id 2160, which differs from the 2161 used by TestDocuments in
                // ImageMaskProcessingImpl.
                return (IImageSelector)(Children.At(2160)); 
            }
        } // property

    } // class ToolkitColorImpl
} // namespace DrabeTix.IdsKernel
