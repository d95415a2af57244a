/*
 * Event data that exposes the descriptor behind a diagram object. A ComponentNode gives its
 * pipeline component descriptor and a PipelineBox its pipeline descriptor, while any other object
 * or null gives null; a descriptor can also be passed directly.
 */
using System;
using DrabeTix.Runtime.Sitemap;
using Northwoods.Go;

namespace DrabeTix.Runtime.Design.SitemapEditorGo
{
    public class ObjectEventArgs : EventArgs
    {
        private IDescriptor descriptor;

        public ObjectEventArgs(GoObject goObject)
        {
            // A null object returns early, leaving the descriptor at its default of null.
            if (goObject == null)
            {
                return;
            }

            if (goObject is ComponentNode)
            {
                this.descriptor = (goObject as ComponentNode).PipelineComponentDescriptor;
            }
            else if (goObject is PipelineBox)
            {
                this.descriptor = (goObject as PipelineBox).PipelineDescriptor;
            }
            else
            {
                this.descriptor = null;
            }
        }

        public ObjectEventArgs(IDescriptor descriptor)
        {
            this.descriptor = descriptor;
        }

        public IDescriptor Descriptor
        {
            get
            {
                return this.descriptor;
            }
        }
    }
}
