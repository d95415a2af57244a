using System;
using System.Drawing;

namespace DrabeTix.Data.Xml.Norm.Design
{
    /// <summary>
    /// Describes a norm action type to the sequence editor: the designer control (built with the
    /// action as its one argument), the display name, the menu category and the image.
    /// </summary>
    public interface INormActionDescriptor
    {
        Type Designer { get; }
        string Name { get; }
        string Category { get; }
        Image Image { get; }
    }
}
