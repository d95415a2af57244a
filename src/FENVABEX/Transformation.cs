/*
 * Holds a 2D affine map as two offsets plus a 2×2 step matrix. The constructor either keeps the
 * given coefficients or stores their inverse. transformZone maps a rectangle's four corners and
 * returns their bounding box clamped to non-negative coordinates.
 */
using System.Drawing;

namespace FENVABEX
{
	public class Transformation {
		double m_OffsetX;
		double m_OffsetY;

		double m_StepXx;
		double m_StepXy;
		double m_StepYx;
		double m_StepYy;

		/// <summary>
		/// When inverting, the 2×2 matrix is inverted by its determinant. For example, steps
		/// 2,0,0,2 with offsets 10,20 give steps 0.5 and offsets -5,-10, which maps (30,60) back to
		/// (10,20).
		/// </summary>
		public Transformation(double offX, double offY, double sxX, double sxY, double syX, double syY, bool invers = true) {
			if (invers) {
				double det = sxX * syY - syX * sxY;
				m_StepXx   = syY / det;
				m_StepXy   = -sxY / det;
				m_StepYx   = -syX / det;
				m_StepYy   = sxX / det;
				m_OffsetX  = 0.0 - (offX * m_StepXx + offY * m_StepYx);
				m_OffsetY  = 0.0 - (offX * m_StepXy + offY * m_StepYy);
				return;
			}
			m_StepXx   = sxX;
			m_StepXy   = sxY;
			m_StepYx   = syX;
			m_StepYy   = syY;
			m_OffsetX  = offX;
			m_OffsetY  = offY;
		}

		public Rectangle transformZone(Rectangle zone) {
			var box = new Box4Corner(zone);
			this.transformBox(ref box);
			return this.getZone(box);
		}

		internal void transformBox(ref Box4Corner b) {
			transformPoint(ref b.x0);
			transformPoint(ref b.x1);
			transformPoint(ref b.x2);
			transformPoint(ref b.x3);
		}

		internal void transformPoint(ref Point p) {
			// The int casts truncate toward zero, so fractional results lose their fraction.
			int x1 = (int)(m_OffsetX + (p.X * m_StepXx + p.Y * m_StepYx));
			int y1 = (int)(m_OffsetY + (p.X * m_StepXy + p.Y * m_StepYy));
			p.X = x1;
			p.Y = y1;
		}

		/// <summary>
		/// Swaps X and Y in every corner.
		/// </summary>
		internal static void mirrorBox(ref Box4Corner b) {
			// x/y vertauschen
			int tmp = b.x0.Y;  b.x0.Y  = b.x0.X;  b.x0.X  = tmp;
			tmp     = b.x1.Y;  b.x1.Y  = b.x1.X;  b.x1.X  = tmp;
			tmp     = b.x2.Y;  b.x2.Y  = b.x2.X;  b.x2.X  = tmp;
			tmp     = b.x3.Y;  b.x3.Y  = b.x3.X;  b.x3.X  = tmp;
		}

		/// <summary>
		/// Exchanges corners x1 and x3 and leaves x0 and x2 in place.
		/// </summary>
		internal static void swapPosition(ref Box4Corner b) {
			int tmp = b.x1.X;  b.x1.X  = b.x3.X;  b.x3.X  = tmp;
			tmp     = b.x1.Y;  b.x1.Y  = b.x3.Y;  b.x3.Y  = tmp;
		}

		internal Rectangle getZone(Box4Corner b) {
			int x0 = b.x0.X, y0 = b.x0.Y, x2 = b.x0.X, y2 = b.x0.Y; // Startwerte
			if (b.x1.X < x0) x0 = b.x1.X;
			if (b.x2.X < x0) x0 = b.x2.X;
			if (b.x3.X < x0) x0 = b.x3.X;
			if (b.x1.Y < y0) y0 = b.x1.Y;
			if (b.x2.Y < y0) y0 = b.x2.Y;
			if (b.x3.Y < y0) y0 = b.x3.Y;
			if (b.x1.X > x2) x2 = b.x1.X;
			if (b.x2.X > x2) x2 = b.x2.X;
			if (b.x3.X > x2) x2 = b.x3.X;
			if (b.x1.Y > y2) y2 = b.x1.Y;
			if (b.x2.Y > y2) y2 = b.x2.Y;
			if (b.x3.Y > y2) y2 = b.x3.Y;

			int width = x2 - x0, height = y2 - y0;

			// Negative origins are moved to 0 and the size shrinks by the same amount, never below
			// 0. For example, corners spanning X -5 to 10 give X 0 and width 10.
			if (x0 < 0) {  // make sure the zone is on the image, otherwise .extend.imagebox might scream
				width += x0; if (width < 0) width = 0;
				x0 = 0;
			}
			if (y0 < 0) {
				height += y0; if (height < 0) height = 0;
				y0 = 0;
			}
			return new Rectangle(x0, y0, width, height);
		}
	} // class Transformation
}
