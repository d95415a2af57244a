/*
 * Strategy contract that pairs inserting an array of images at an index in a document with
 * removing images from it.
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;

using BELRAVEL;

namespace Lorvidex.Data
{
    public interface IImageChangeStrategy
    {
        void Insert(BusinessDocument businessDocument, BusinessImage[] businessImages, int position);

        void Remove(BusinessDocument businessDocument, BusinessImage[] businessImages);
    }
}
