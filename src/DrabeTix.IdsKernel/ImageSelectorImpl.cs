/*
 * Holds the settings of an image selector: a setup image file, a page number and a test directory,
 * each kept as a typed parameter of the node.
 */
namespace DrabeTix.IdsKernel
{
    internal class ImageSelectorImpl : SelectorImpl, IImageSelector
    {

        public virtual string ParamSetupImage
        {
            get
            {
                return ((IFile)(Params.At(2162))).Value; 
            }
            set 
            { 
                ((IFile)(Params.At(2162))).Value = value;
            }
        } // property


        public virtual int ParamPageNumber
        {
            get
            {
                return ((IInt)(Params.At(2164))).Value; 
            }
            set 
            { 
                ((IInt)(Params.At(2164))).Value = value;
            }
        } // property


        public virtual string ParamTestDirectory
        {
            get
            {
                // Each property casts to the parameter type it expects (IFile for the setup image,
                // IInt for the page, IDir for the directory); a parameter of another type makes
                // the cast throw InvalidCastException.
                return ((IDir)(Params.At(2163))).Value; 
            }
            set 
            { 
                ((IDir)(Params.At(2163))).Value = value;
            }
        } // property

    } // class ImageSelectorImpl
} // namespace DrabeTix.IdsKernel
