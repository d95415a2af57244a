/*
 * Exposes the zone rectangle of an image mask box by fetching its IBox parameter through the chain
 * Module1.egq, egn and egr, and keeps the wrapper alive until that native lookup has finished.
 */
namespace DrabeTix.IdsKernel
{
    using System;
    using System.Drawing;

    internal class ImageMaskBoxImpl : NodeImpl, IImageMaskBox
    {

        public virtual unsafe Rectangle Zone
        {
            get
            {
                IBox param = Module1.egr((idskernel.Object*)Module1.egn((idskernel.Node*)Module1.egq(this), 2020));
                GC.KeepAlive(this);
                // A missing parameter reads as Rectangle.Empty, so callers get an empty zone
                // rather than an exception.
                if (param == null)
                {
                    return Rectangle.Empty;
                }
                return param.Value; 
            }
            set 
            { 
                IBox param = Module1.egr((idskernel.Object*)Module1.egn((idskernel.Node*)Module1.egq(this), 2020));
                if (param == null)
                {
                    // Unlike the getter, a missing parameter on write raises an exception, so an
                    // assigned value is never silently dropped.
                    throw new Exception("Setting Zone parameter not allowed.");
                }
                param.Value = value;
                GC.KeepAlive(this);
            }
        } // property

    } // class ImageMaskBoxImpl
} // namespace DrabeTix.IdsKernel
