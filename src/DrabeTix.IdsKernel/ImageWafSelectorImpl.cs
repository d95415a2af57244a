/*
 * Extends the image selector with an attribute file path stored as an IFile parameter; the
 * inherited setup image, page and directory parameters still apply.
 */
namespace DrabeTix.IdsKernel
{
    internal class ImageWafSelectorImpl : ImageSelectorImpl, IImageWafSelector
    {

        public virtual string ParamAttributeFile
        {
            get
            {
                return ((IFile)(Params.At(2172))).Value; 
            }
            set 
            { 
                ((IFile)(Params.At(2172))).Value = value;
            }
        } // property

    } // class ImageWafSelectorImpl
} // namespace DrabeTix.IdsKernel
