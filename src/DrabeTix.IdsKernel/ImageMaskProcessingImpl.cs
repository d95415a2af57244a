/*
 * Exposes an image mask operator's erase mode, the image selector child that supplies its test
 * documents, and a cursor over its zones.
 */
namespace DrabeTix.IdsKernel
{
    using System;

    internal class ImageMaskProcessingImpl : OperatorImpl, IImageMaskProcessing
    {

        public virtual ImageMaskProcessingMode ParamEraseMode
        {
            get
            {
                // The mode is stored as an IInt; the getter casts it to ImageMaskProcessingMode
                // and the setter casts it back to Int32.
                return (ImageMaskProcessingMode)((IInt)(Params.At(4776))).Value; 
            }
            set 
            { 
                ((IInt)(Params.At(4776))).Value = (System.Int32)value;
            }
        } // property


        public virtual IImageSelector TestDocuments
        {
            get
            {
                return (IImageSelector)(Children.At(2161)); 
            }
        } // property


        public virtual unsafe Cursor Zones
        {
            get
            {
                IClassContext param = Module1.eef((idskernel.Object*)Module1.epg(Module1.eph(), 4775));
                GC.KeepAlive(this);
                // The cursor is built from this node's Children together with the class context
                // that Module1.eef returns for id 4775.
                return new Cursor(this.Children, param);
            }
        } // property

    } // class ImageMaskProcessingImpl
} // namespace DrabeTix.IdsKernel
