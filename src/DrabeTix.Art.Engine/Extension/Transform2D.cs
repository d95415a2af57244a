/*
 * Represents a two-dimensional affine map X = A00·x + A01·y + B0, Y = A10·x + A11·y + B1 and
 * applies it to points and rectangles. Maps come from XML, from RotationTransformation, or from
 * composing two maps with Multiply. Independently of the coefficients, AddPoints accumulates sums
 * over input/output point pairs. ComputeLeastSquare combines those sums with the current
 * coefficients into the mean squared residual read through LeastSquare.
 */
using System;

namespace DrabeTix.Art.Engine.Extension
{
    public class Transform2D
    {
        private double leastSquare = -1;
        private int pointCount = 0;
        double sumInputX = 0;
        double sumInputXX = 0;
        double sumInputXY = 0;
        double sumInputYY = 0;
        double sumInputY = 0;
        double sumOutputX = 0;
        double sumOutputY = 0;
        double sumOutputXX = 0;
        double sumOutputYY = 0;
        double sumInputXOutputX = 0;
        double sumInputXOutputY = 0;
        double sumInputYOutputX = 0;
        double sumInputYOutputY = 0;
        double a00 = 0;
        double a01 = 0;
        double a10 = 0;
        double a11 = 0;
        double b0 = 0;
        double b1 = 0;
        bool transformationDetermined = false;
        /// <summary>
        /// stepx holds the image of a unit x step (A00, A10), stepy that of a unit y step (A01,
        /// A11), and offset the translation. Numbers are parsed with the invariant culture, so '.'
        /// is the decimal separator; a missing node makes SelectSingleNode return null and the
        /// InnerText access throw.
        /// </summary>
        public static Transform2D LoadFromDSEXml(System.Xml.XmlElement element)
        {
            return new Transform2D
            {
                A00 = double.Parse(element.SelectSingleNode("stepx/x").InnerText, System.Globalization.CultureInfo.InvariantCulture),
                A10 = double.Parse(element.SelectSingleNode("stepx/y").InnerText, System.Globalization.CultureInfo.InvariantCulture),
                A01 = double.Parse(element.SelectSingleNode("stepy/x").InnerText, System.Globalization.CultureInfo.InvariantCulture),
                A11 = double.Parse(element.SelectSingleNode("stepy/y").InnerText, System.Globalization.CultureInfo.InvariantCulture),
                B0 = double.Parse(element.SelectSingleNode("offset/x").InnerText, System.Globalization.CultureInfo.InvariantCulture),
                B1 = double.Parse(element.SelectSingleNode("offset/y").InnerText, System.Globalization.CultureInfo.InvariantCulture)
            };
        }
        /// <summary>
        /// Only running sums are kept, so the order of the pairs does not matter and the pairs
        /// themselves cannot be recovered.
        /// </summary>
        public void AddPoints(System.Drawing.Point input, System.Drawing.Point output)
        {
            sumInputX += input.X;
            sumInputXX += input.X * input.X;
            sumInputXY += input.X * input.Y;
            sumInputYY += input.Y * input.Y;
            sumInputY += input.Y;
            sumOutputX += output.X;
            sumOutputY += output.Y;
            sumInputXOutputY += input.X * output.Y;
            sumInputYOutputX += input.Y * output.X;
            sumInputXOutputX += input.X * output.X;
            sumInputYOutputY += input.Y * output.Y;
            sumOutputXX += output.X * output.X;
            sumOutputYY += output.Y * output.Y;
            pointCount++;
        }

        public double A00
        {
            get
            {
                return a00;
            }
            set
            {
                a00 = value;
            }
        }

        public double A01
        {
            get
            {
                return a01;
            }
            set
            {
                a01 = value;
            }
        }

        public double A10
        {
            get
            {
                return a10;
            }
            set
            {
                a10 = value;
            }
        }

        public double A11
        {
            get
            {
                return a11;
            }
            set
            {
                a11 = value;
            }
        }

        public double B0
        {
            get
            {
                return b0;
            }
            set
            {
                b0 = value;
            }
        }

        public double B1
        {
            get
            {
                return b1;
            }
            set
            {
                b1 = value;
            }
        }

        public int PointCount
        {
            get
            {
                return pointCount;
            }
            set
            {
                pointCount = value;
            }
        }

        public bool TransformationDetermined
        {
            get
            {
                return transformationDetermined;
            }
        }

        /// <summary>
        /// Reads -1 until ComputeLeastSquare has run.
        /// </summary>
        public double LeastSquare
        {
            get
            {
                return leastSquare;
            }
        }

    
        private void ComputeLeastSquare()
        {
            // Expanded form of the sum of (A00·x + A01·y + B0 − X')² over all pairs; the second
            // block does the same for Y'. The total is divided by pointCount, giving NaN when no
            // pair was added.
            leastSquare = a00 * a00 * sumInputXX +
                 a01 * a01 * sumInputYY +
                pointCount * b0 * b0 +
                sumOutputXX +
                2 * a00 * a01 * sumInputXY +
                2 * a00 * b0 * sumInputX -
                2 * a00 * sumInputXOutputX +
                2 * a01 * b0 * sumInputY -
                2 * a01 * sumInputYOutputX -
                2 * b0 * sumOutputX;

            leastSquare += a10 * a10 * sumInputXX +
                 a11 * a11 * sumInputYY +
                pointCount * b1 * b1 +
                sumOutputYY +
                2 * a10 * a11 * sumInputXY +
                2 * a10 * b1 * sumInputX -
                2 * a10 * sumInputXOutputY +
                2 * a11 * b1 * sumInputY -
                2 * a11 * sumInputYOutputY -
                2 * b1 * sumOutputY;
            leastSquare /= pointCount;
        }
        /// <summary>
        /// The cast truncates toward zero: 12.9 becomes 12 and −0.7 becomes 0.
        /// </summary>
        public System.Drawing.Point Transform(System.Drawing.Point input)
        {
            double X = a00 * input.X + a01 * input.Y + b0;
            double Y = a10 * input.X + a11 * input.Y + b1;
            return new System.Drawing.Point((int)X,(int)Y);
        }
        public System.Drawing.PointF Transform(System.Drawing.PointF input)
        {
            double X = a00 * input.X + a01 * input.Y + b0;
            double Y = a10 * input.X + a11 * input.Y + b1;
            return new System.Drawing.PointF((float)X, (float)Y);
        }
        /// <summary>
        /// All four corners are mapped and their axis-aligned bounding box is returned, so under
        /// rotation the box grows: a 10×10 square turned by 45° comes back about 14 wide and high.
        /// </summary>
        public System.Drawing.Rectangle Transform(System.Drawing.Rectangle input)
        {
            System.Drawing.Point p1 = Transform(input.Location);
            System.Drawing.Point p2 = Transform(new System.Drawing.Point(input.Right, input.Bottom));
            System.Drawing.Point p3 = Transform(new System.Drawing.Point(input.Right, input.Top));
            System.Drawing.Point p4 = Transform(new System.Drawing.Point(input.Left, input.Bottom));
            return System.Drawing.Rectangle.FromLTRB(Math.Min(Math.Min(p1.X, p2.X), Math.Min(p3.X, p4.X)), 
                Math.Min(Math.Min(p1.Y, p2.Y), Math.Min(p3.Y, p4.Y)), 
                Math.Max(Math.Max(p1.X, p2.X), Math.Max(p3.X, p4.X)), 
                Math.Max(Math.Max(p1.Y, p2.Y), Math.Max(p3.Y, p4.Y)));
        }

        /// <summary>
        /// Pure rotation by medianAngle radians about the origin with no offset; an angle of 0
        /// gives the identity.
        /// </summary>
        internal static Transform2D RotationTransformation(double medianAngle)
        {
            return new Transform2D()
            {
                A00 = Math.Cos(medianAngle),
                A01 = -Math.Sin(medianAngle),
                A10 = Math.Sin(medianAngle),
                A11 = Math.Cos(medianAngle),
                B0 = 0,
                B1 = 0
            };
        }

        /// <summary>
        /// The result applies transform first and this second: with this shifting x by B0 = 5 and
        /// transform scaling x by A00 = 2, x = 1 maps to 2·1 + 5 = 7, whereas the reverse order
        /// would give 12.
        /// </summary>
        internal Transform2D Multiply(Transform2D transform)
        {
            return new Transform2D
            {
                A00 = this.A00 * transform.A00 + this.A01 * transform.A10,
                A01 = this.A00 * transform.A01 + this.A01 * transform.A11,
                A10 = this.A10 * transform.A00 + this.A11 * transform.A10,
                A11 = this.A10 * transform.A01 + this.A11 * transform.A11,
                B0 = this.A00 * transform.B0 + this.A01 * transform.B1 + this.B0,
                B1 = this.A10 * transform.B0 + this.A11 * transform.B1 + this.B1
            };
        }
    }

}
