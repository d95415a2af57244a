using System;
using DrabeTix.Diagnostics;
namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Stellt die Daten einer Transformation dar.
	/// </summary>
	[Serializable]
	public class TransformationData
	{
		#region Felder
		/// <summary>
		/// Die Transformation
		/// </summary>
		protected Transformation innerTrafo;
		/// <summary>
		/// Die Weite
		/// </summary>
		protected int width;
		/// <summary>
		/// Die Höhe
		/// </summary>
		protected int height;
		#endregion

		#region Konstruktionsmethoden
		/// <summary>
		/// Konstruiert ein TransformationData Objekt mit einer Einheitsmatrix und einer Weite und Höhe von 0.
		/// </summary>
		public TransformationData()
		{
			// The default transformation and zero width and height stay in place until a caller
			// sets them.
			innerTrafo = new Transformation();
		}
		
		/// <summary>
		/// Konstruiert ein TransformationData Objekt mit der im Aufruf spezifizierten Transformation und einer Weite und Höhe von 0.
		/// </summary>
		/// <param name="m11">Transformationsmatrix (m11)</param>
		/// <param name="m12">Transformationsmatrix (m12)</param>
		/// <param name="m21">Transformationsmatrix (m21)</param>
		/// <param name="m22">Transformationsmatrix (m22)</param>
		/// <param name="dx">Translation (m31)</param>
		/// <param name="dy">Translation (m32)</param>
		/// <remarks>
		/// Die Transformationsmatrix hat eine Dimension von drei Zeilen zu drei Spalten mit der folgenden Struktur
		/// <list type="table">
		///	<item>
		///	<description>m11</description>
		///	<description>m12</description>
		///	<description>0</description>
		///	</item>
		///	<item>
		///	<description>m21</description>
		///	<description>m22</description>
		///	<description>0</description>
		///	</item>
		///	<item>
		///	<description>dx</description>
		///	<description>dy</description>
		///	<description>1</description>
		///	</item>
		/// </list>
		/// </remarks>
		public TransformationData(float m11, float m12, float m21, float m22, float dx, float dy)
		{
			innerTrafo = new Transformation(m11, m12, m21, m22, dx, dy);
		}

		/// <summary>
		/// Konstruiert ein TransformationData Objekt mit der im Aufruf spezifizierten Transformation, Weite und Höhe.
		/// </summary>
		/// <param name="m11">Transformationsmatrix (m11)</param>
		/// <param name="m12">Transformationsmatrix (m12)</param>
		/// <param name="m21">Transformationsmatrix (m21)</param>
		/// <param name="m22">Transformationsmatrix (m22)</param>
		/// <param name="dx">Translation (m31)</param>
		/// <param name="dy">Translation (m32)</param>
		/// <param name="width">Weite.</param>
		/// <param name="height">Höhe.</param>
		/// <remarks>
		/// Die Transformationsmatrix hat eine Dimension von drei Zeilen zu drei Spalten mit der folgenden Struktur
		/// <list type="table">
		///	<item>
		///	<description>m11</description>
		///	<description>m12</description>
		///	<description>0</description>
		///	</item>
		///	<item>
		///	<description>m21</description>
		///	<description>m22</description>
		///	<description>0</description>
		///	</item>
		///	<item>
		///	<description>dx</description>
		///	<description>dy</description>
		///	<description>1</description>
		///	</item>
		/// </list>
		/// </remarks>
		public TransformationData(float m11, float m12, float m21, float m22, float dx, float dy, int width, int height)
		{
			innerTrafo = new Transformation(m11, m12, m21, m22, dx, dy);
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Konstruiert ein TransformationData Objekt mit der im Aufruf spezifizierten Transformation, Weite und Höhe.
		/// </summary>
		/// <param name="t">Die Transformation, dargestellt im Transformation Objekt.</param>
		/// <param name="width">Weite.</param>
		/// <param name="height">Höhe.</param>
		public TransformationData(Transformation t, int width, int height)
		{
			// The passed Transformation is stored by reference, not copied.
			innerTrafo = t;
			this.width = width;
			this.height = height;
		}
		#endregion

		#region Eigenschaften
		/// <summary>
		/// Kapselt die interne Transformation. [Lese- und schreibbar]
		/// </summary>
		public Transformation Trafo
		{
			get { return innerTrafo; }
			set { innerTrafo = value; }
		}

		/// <summary>
		/// Deckt den Sachverhalt Trafo.M11 ab. [Nur lesend]
		/// </summary>
		public float M11
		{
			get { return Trafo.M11; }
		}

		/// <summary>
		/// Deckt den Sachverhalt Trafo.M12 ab. [Nur lesend]
		/// </summary>
		public float M12
		{
			get { return Trafo.M12; }
		}

		/// <summary>
		/// Deckt den Sachverhalt Trafo.M21 ab. [Nur lesend]
		/// </summary>
		public float M21
		{
			get { return Trafo.M21; }
		}

		/// <summary>
		/// Deckt den Sachverhalt Trafo.M22 ab. [Nur lesend]
		/// </summary>
		public float M22
		{
			get { return Trafo.M22; }
		}

		/// <summary>
		/// Deckt den Sachverhalt Trafo.Dx ab. [Nur lesend]
		/// </summary>
		public float Dx
		{
			get { return Trafo.Dx; }
		}

		/// <summary>
		/// Deckt den Sachverhalt Trafo.Dy ab. [Nur lesend]
		/// </summary>
		public float Dy
		{
			get { return Trafo.Dy; }
		}

		/// <summary>
		/// Kapselt die interne Weite der Geometrie. [Lese- und schreibbar]
		/// </summary>
		public int Width
		{
			get { return width; }
			set { width = value; }
		}

		/// <summary>
		/// Kapselt die interne Höhe der Geometrie. [Lese- und schreibbar]
		/// </summary>
		public int Height
		{
			get { return height; }
			set { height = value; }
		}
		#endregion

		#region Methoden
		/// <summary>
		/// Visualisiert den Inhalt im String Format.
		/// </summary>
		/// <returns>Darstellung als String.</returns>
		public override string ToString()
		{
			return string.Format("({0} {1} {2} {3}) ({4} {5}) ({6} {7})",
				 M11, M12, M21, M22, Dx, Dy, width, height);
		}
		#endregion

		#region Operatoren
		/// <summary>
		/// Implizite Umwandelung in eine Transformation. [Operator]
		/// </summary>
		/// <param name="data">Das Ausgangsobjekt.</param>
		/// <returns>Die enthaltene Transformation.</returns>
		public static implicit operator Transformation(TransformationData data)
		{
			// A null TransformationData throws here, since Trafo is read without a check.
			return data.Trafo;
		}

		/// <summary>
		/// Die Verknüpfung zweier Transformationsdaten [Operator]
		/// </summary>
		/// <param name="t1">Erstes Operand (Transformationsdaten).</param>
		/// <param name="t2">Zweites Operand (Transformationsdaten).</param>
		/// <returns>Ergebnis (Transformationsdaten)</returns>
		public static TransformationData operator *(TransformationData t1, TransformationData t2)
		{
			// The product takes its width and height from the second operand; those of t1 are
			// dropped.
			return new TransformationData(t1.Trafo * t2.Trafo, 0, 0)
			{
				 Width = t2.Width,
				 Height = t2.Height
			};
		}

		/// <summary>
		/// Die Verknüpfung mit einer nackten Transformation [Operator]
		/// </summary>
		/// <param name="t1">Erstes Operand (Transformation)</param>
		/// <param name="t2">Zweites Operand (Transformationsdaten)</param>
		/// <returns>Ergebnis (Transformationsdaten)</returns>
		public static TransformationData operator *(Transformation t1, TransformationData t2)
		{
			// A bare Transformation has no size, so width and height come from t2.
			return new TransformationData(t1 * t2.Trafo, t2.Width, t2.Height);
		}
		#endregion

		#region Hilfsmethoden
		/// <summary>
		/// Korrigiert die Eingangsdaten um die gelieferte Eingangsauflösung.
		/// </summary>
		/// <param name="inputImageResol">Die Auflösung des Eingangsbildes.</param>
		/// <param name="refImageResol">Die Referenzauflösung.</param>
		/// <remarks>
		/// inputImageResol und refImageResol sind beides Auflösungswerte in Pixel pro Meter.
		/// </remarks>
		public void CorrectByResolution(double inputImageResol, double refImageResol)
		{
			// Resolutions are compared after truncation to whole numbers, so 299.6 and 299.2 count
			// as equal and leave the data unchanged.
			if ((int)inputImageResol == (int)refImageResol)
				return;
			// Scale factor from input to reference resolution, for example 11811 / 5906 gives
			// about 2.0; a zero reference resolution yields an infinite factor.
			float w = (float)(inputImageResol / refImageResol);
			// Only the translation is scaled; the linear part m11 to m22 is kept as it is.
			Transformation t =
				 new Transformation(
					  M11, M12, M21, M22,
					  Dx * w, Dy * w);
			// A new Transformation object replaces the old one, so other holders of the previous
			// Trafo do not see the correction.
			Trafo = t;
			float width = Width;
			width *= w;
			// Width is rounded, not truncated, so 100 at a factor of 1.5 becomes 150 and 33 at 1.5
			// becomes 50.
			Width = (int)Math.Round(width);
			float height = Height;
			height *= w;
			// Height is rounded the same way as width.
			Height = (int)Math.Round(height);
		}
		#endregion
	}
}
