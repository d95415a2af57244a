/*
 * Describes a box layout as items of type RsoBoxArea, each either a box group with width, height
 * and count or a single distance value. The XmlInclude attributes on the abstract base let
 * XmlSerializer write and read a List<RsoBoxArea> holding both subclasses, as
 * RsoBoxReadFieldDescription.BoxAreas does, recording the concrete type of each element; the
 * parameterless constructors are what XmlSerializer uses when reading.
 */
using System;
using System.Xml.Serialization;

namespace RsoApi
{
    /// <summary>
    /// A new subclass must be listed here as well, otherwise XmlSerializer rejects it when
    /// serializing the base type.
    /// </summary>
    [XmlInclude(typeof(RsoBoxAreaDefinition))]
    [XmlInclude(typeof(RsoBoxAreaDistance))]
    public abstract class RsoBoxArea
    {
    }

    public class RsoBoxAreaDefinition : RsoBoxArea
    {
            private double width = 0;
            private double height = 0;
            /// <summary>
            /// Defaults to one box, which the two-argument constructor also keeps.
            /// </summary>
            private Int32 boxCount = 1;
     
            /// <summary>
            /// Constructor
            /// </summary>
            public RsoBoxAreaDefinition()
            {
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="width">Width</param>
            /// <param name="height">Height</param>
            public RsoBoxAreaDefinition(double width, double height)
            {
                this.width = width;
                this.height = height;
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="width">Width</param>
            /// <param name="height">Height</param>
            /// <param name="boxCount">Box Count</param>
            public RsoBoxAreaDefinition(double width, double height, Int32 boxCount)
            {
                this.width = width;
                this.height = height;
                this.boxCount = boxCount;
            }

            /// <summary>
            /// Width
            /// </summary>
            public double Width
            {
                get { return width; }
                set { width = value; }
            }

            /// <summary>
            /// Height
            /// </summary>
            public double Height
            {
                get { return height; }
                set { height = value; }
            }

            /// <summary>
            /// Box Count
            /// </summary>
            public Int32 BoxCount
            {
                get { return boxCount; }
                set { boxCount = value; }
            }
        }

    public class RsoBoxAreaDistance : RsoBoxArea
    {
            /// <summary>
            /// Zero until set by the constructor or the property.
            /// </summary>
            private double distance = 0;
     
            /// <summary>
            /// Constructor
            /// </summary>
            public  RsoBoxAreaDistance()
            {
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="distance">Distance</param>
            public RsoBoxAreaDistance(double distance)
            {
                this.distance = distance;
            }

            /// <summary>
            /// Distance
            /// </summary>
            public double Distance
            {
                get { return distance; }
                set { distance = value; }
            }
        }
}
