namespace DrabeTix.Data.Xml
{
  using System;
  using System.Drawing;

  /// <summary>
  ///   A 2x3 matrix <see href="http://en.wikipedia.org/wiki/Affine_transformation">representing affine transformations</see>.
  /// </summary>
  [Serializable]
  public class Transformation : ICloneable
  {
    #region Fields
    /// <summary>Upper left element of the matrix</summary>
    private float m11;

    /// <summary>Top middle element of the matrix</summary>
    private float m12;

    /// <summary>Center left element of the matrix</summary>
    private float m21;

    /// <summary>Center middle element of the matrix</summary>
    private float m22;

    /// <summary>Horizontal axis offset (element in the last row of the translation matrix)</summary>
    private float dx;

    /// <summary>Vertical axis offset (element in the last row of the translation matrix)</summary>
    private float dy;

    #endregion
    #region Constructors

    /// <summary>
    ///   Returns a transformation initialized to the identity transformation.
    /// </summary>
    public Transformation() {
      m11 = m22 = 1f;
      m12 = m21 = 0f;
      dx = dy = 0f;
    }

    /// <summary>
    ///   Returns a Transformation initialized the specified matrix (6 parameters).
    /// </summary>
    public Transformation(float m11, float m12, float m21, float m22, float dx, float dy) {
      this.m11 = m11;
      this.m12 = m12;
      this.m21 = m21;
      this.m22 = m22;
      this.dx  = dx;
      this.dy  = dy;
    }

    #endregion
    #region Properties

    /// <summary>Matrix element at (0,0) - position: x-scaling; results to a horizontal shearing, if m12 &lt;&gt; 0</summary>
    public float M11
    {
      get { return m11; }
    }

    /// <summary>Matrix element at (0,1) - position: results to a horizontal shearing</summary>
    public float M12
    {
      get { return m12; }
    }

    /// <summary>Matrix element at (1,0) - position: results to a vertical shearing</summary>
    public float M21
    {
      get { return m21; }
    }

    /// <summary>Matrix element at (1,1) - position: y-scaling; results to a vertical shearing, if m21 &lt;&gt; 0</summary>
    public float M22
    {
      get { return m22; }
    }

    /// <summary>X-component of the translation vector.</summary>
    public float Dx
    {
      get { return dx; }
    }

    /// <summary>Y-component of the translation vector.</summary>
    public float Dy
    {
      get { return dy; }
    }

    /// <summary>
    ///   Returns the transformed stepping of a one pixel step in x direction.
    /// </summary>
    public PointF StepX
    {
      // This is the first matrix column, the image of the vector (1,0) without translation. StepY
      // is the second column.
      get { return new PointF(M11, M21); }
    }

    /// <summary>
    ///   Returns the transformed stepping of a one pixel step in y direction.
    /// </summary>
    public PointF StepY
    {
      get { return new PointF(M12, M22); }
    }

    /// <summary>
    ///   Returns or sets the translation vector.
    /// </summary>
    public PointF Offset
    {
      get { return new PointF(dx, dy); }
      set
      { dx = value.X;
        dy = value.Y;
      }
    }

    #endregion
    #region Methods

    /// <summary>
    ///   Applies the transformation to the specified point and sets the new point to the transformed one.
    /// </summary>
    public void Transform(ref PointF p)
    {
      // Transform
      float x = M11 * p.X + M12 * p.Y + Dx;
      // The results are held in temporaries because y still needs the original p.X.
      float y = M21 * p.X + M22 * p.Y + Dy;
      p.X = x;
      p.Y = y;
    }

    /// <summary>
    ///   Returns the transformed point without changing the old one.
    /// </summary>
    public PointF GetTransformed(PointF p)
    {
      var result = new PointF(p.X, p.Y);
      Transform(ref result);
      return result;
    }

    /// <summary>
    ///   Applies the transformation to each of the specified corner points.
    /// </summary>
    public void TransformCorners(PointF[] corners)
    {
      for (int i = 0; i < corners.Length; i++)
        Transform(ref corners[i]);
    }

    /// <summary>
    ///   Returns the transformed corner points without changing the old ones.
    /// </summary>
    public PointF[] GetTransformedCorners(PointF[] inCorners)
    {
      // PointF is a struct, so the cloned array holds independent copies and the input stays
      // unchanged.
      var outCorners = (PointF[]) inCorners.Clone();
      TransformCorners(outCorners);
      return outCorners;
    }

    /// <summary>
    ///   Applies the transformation to the specified rectangle.
    /// </summary>
    public void Transform(ref RectangleF rect)
    {
      PointF[] corners = new PointF[] {
        rect.Location,                       // A: top left
        new PointF(rect.Right, rect.Top),   // B: top right
        new PointF(rect.Left, rect.Bottom), // C: bottom left
        new PointF(rect.Right, rect.Bottom)// D: bottom right
      };

      // All four corners are transformed because a rotation or shear can move any corner to an
      // extreme. The result is their axis-aligned bounding box, which is larger than the source
      // rectangle for non-quarter-turn rotations.
      TransformCorners(corners);
      rect = MakeRectangle(corners);
    }

    /// <summary>
    ///   Returns the transformed rectangle without changing the old one.
    /// </summary>
    public RectangleF GetTransformed(RectangleF rect)
    {
      PointF[] corners = new PointF[] {
        new PointF(rect.Location.X, rect.Location.Y), // A: top left
        new PointF(rect.Right, rect.Top), // B: top right
        new PointF(rect.Left, rect.Bottom), // C: bottom left
        new PointF(rect.Right, rect.Bottom),// D: bottom right
      };

      TransformCorners(corners);
      return MakeRectangle(corners);
    }

    /// <summary>
    ///   Returns the transformed rectangle without changing the old one. The values will be plain rounded without interpolation.
    /// </summary>
    public Rectangle GetTransformed(Rectangle rect)
    {
      RectangleF resultF = GetTransformed((RectangleF) rect);
      // X, Y, Width and Height are rounded separately, so Right can differ by one from the rounded
      // transformed right edge. Math.Round rounds halves to even, so 2.5 becomes 2.
      return new Rectangle(Round(resultF.X), Round(resultF.Y), Round(resultF.Width), Round(resultF.Height));
    }

    /// <summary>
    ///   Rotates the given <see cref="Rectangle" />about a multiple of 90° depending on the rotation found in this
    ///   transformation.
    /// </summary>
    public Rectangle RotateRectToUpright(Rectangle rect, Size imageSizeTmm)
    {
      int x = rect.X;
      int y = rect.Y;
      int w = rect.Width;
      int h = rect.Height;

      var newRect = new Rectangle(x, y, w, h);

      // Any orientation other than 90, 180 or 270 returns the rectangle unchanged. imageSizeTmm
      // must be in the same unit as rect. Example for 90: width 2100, x=100, w=300 gives
      // Y=2100-300-100=1700, and width and height swap.
      switch (GetOrientation(this)) {
        case 90:
          newRect.X      = y;
          newRect.Y      = imageSizeTmm.Width - w - x;
          newRect.Width  = h;
          newRect.Height = w;
          break;
        case 180:
          newRect.X      = imageSizeTmm.Width - x - w;
          newRect.Y      = imageSizeTmm.Height - y - h;
          newRect.Width  = w;
          newRect.Height = h;
          break;
        case 270:
          newRect.X      = imageSizeTmm.Height - y - h;
          newRect.Y      = x;
          newRect.Width  = h;
          newRect.Height = w;
          break;
      }

      return newRect;
    }

    /// <summary>
    ///   Returns the inverted Transformation of this trafo. Does not check if matrix is singular. (Matrix can be single
    ///   while transformation is not).
    /// </summary>
    public Transformation GetInverted()
    {
      // A zero determinant throws no exception. The float division yields infinite or NaN
      // elements. Example: scale 2 with dx=10 inverts to m11=0.5 and dx=-5.
      float det = m11 * m22 - m21 * m12;

      float new_m11 = m22 / det;
      float new_m12 = -m12 / det;
      float new_m21 = -m21 / det;
      float new_m22 = m11 / det;
      // The inverse translation is the old offset mapped through the inverted matrix and negated,
      // so inverse(original(p)) returns p.
      float new_dx  = -(new_m11 * dx + new_m12 * dy);
      float new_dy  = -(new_m21 * dx + new_m22 * dy);

      return new Transformation(new_m11, new_m12, new_m21, new_m22, new_dx, new_dy);
    }

    /// <summary>
    ///   Returns whether the matrix and offset are identity/zero.
    /// </summary>
    public bool IsIdentity()
    {
      return HasIdentityMatrix() && HasNoTranslation();
    }

    /// <summary>
    ///   Returns true if the matrix is identity.
    /// </summary>
    public bool HasIdentityMatrix()
    {
      return
        AreEqual(m11, 1) &&
        AreEqual(m12, 0) &&
        AreEqual(m21, 0) &&
        AreEqual(m22, 1);
    }

    /// <summary>
    ///   Retruns true if the translation is zero.
    /// </summary>
    public bool HasNoTranslation()
    {
      return
        AreEqual(dx, 0) &&
        AreEqual(dy, 0);
    }

    /// <summary>
    ///   Creates and returns a deep copy of this object.
    /// </summary>
    public object Clone()
    {
      return new Transformation() { m11 = m11, m12 = m12, m21 = m21, m22 = m22, dx = dx, dy = dy };
    }

    /// <summary>
    ///    Returns string representation of this transformation.
    /// </summary>
    public override string ToString()
    {
      return string.Format("({0} {1} {2} {3}) ({4} {5})", new object[] { M11, M12, M21, M22, Dx, Dy });
    }
    #endregion
    #region Static methods

    /// <summary>
    ///   Multiplies two transformation objects.
    ///   The matrices are multiplied and the offsets are combined.
    /// </summary>
    public static Transformation operator *(Transformation t1, Transformation t2)
    {
      // Multiply matrices
      float m11 = t1.M11 * t2.M11 + t1.M12 * t2.M21;
      float m12 = t1.M11 * t2.M12 + t1.M12 * t2.M22;
      float m21 = t1.M21 * t2.M11 + t1.M22 * t2.M21;
      float m22 = t1.M21 * t2.M12 + t1.M22 * t2.M22;

      // Combine offsets
      float dx = t1.dx + t1.M11 * t2.dx + t1.M12 * t2.dy;
      float dy = t1.dy + t1.M21 * t2.dx + t1.M22 * t2.dy;

      return new Transformation(m11, m12, m21, m22, dx, dy);
    }

    /// <summary>
    ///   Returns if the both instances are considered equal.
    /// </summary>
    public static bool operator ==(Transformation t1, Transformation t2)
    {
      // This check also makes two nulls equal. The "is null" tests avoid calling this operator
      // again.
      if (ReferenceEquals(t1, t2))
        return true;

      if (t1 is null || t2 is null)
        return false;

      return t1.Equals(t2);
    }

    /// <summary>
    ///   Returns if the both instances are considered unequal.
    /// </summary>
    public static bool operator !=(Transformation t1, Transformation t2)
    {
      return !(t1 == t2);
    }

    /// <summary>
    /// Returns if the given instance is considered to be equal to this instance.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (!(obj is Transformation t))
        return false;

      // Exact float comparison, unlike the 0.0001 tolerance of IsIdentity, so nearly identical
      // trafos can differ here. GetHashCode uses the same six fields, which keeps it consistent
      // with this.
      return
        m11 == t.m11 &
        m12 == t.m12 &
        m21 == t.m21 &
        m22 == t.m22 &
        dx == t.dx &
        dy == t.dy;
    }

    /// <summary>
    /// Hash code of object based on its properties.
    /// </summary>
    public override int GetHashCode()
    {
      return (new { m11, m12, m21, m22, dx, dy }).GetHashCode();
    }

    /// <summary>
    ///   If one argument is null, will return false.
    ///   If both arguments are null, will return true.
    /// </summary>
    [Obsolete("static method Equals is deprecated, please use non static meethod Equals instead.")]
    public static bool Equals(Transformation t1, Transformation t2)
    {
      if (t1 == null && t2 == null)
        return true;

      if (t1 == null || t2 == null)
        return false;

      return t1.Equals(t2);
    }

    /// <summary>
    ///   Returns if the matrix elements in both instances are equal.
    /// </summary>
    public static bool MatrixEquals(Transformation t1, Transformation t2)
    {
      // Ignores dx and dy, so trafos that differ only in translation compare equal.
      return t1.M11 == t2.M11 & t1.M12 == t2.M12 & t1.M21 == t2.M21 & t1.M22 == t2.M22;
    }

    /// <summary>
    ///   Gets the orientation (0, 90, 180, 270) the stepping in <paramref name="uprightTrafo" /> suggests.
    /// </summary>
    public static int GetOrientation(Transformation uprightTrafo)
    {
      return GetOrientation(uprightTrafo.StepX, uprightTrafo.StepY);
    }

    /// <summary>
    /// Classifies a quarter turn from the images of the unit x and y steps. A 90° rotation has
    /// m11=0, m21=1, m12=-1, m22=0, so StepX=(0,1) and StepY=(-1,0). A small scaling or shear does
    /// not change the result. Any stepping that matches none of the three patterns, including a 45°
    /// turn, gives 0.
    /// </summary>
    private static int GetOrientation(PointF stepX, PointF stepY)
    {
      int orientation = 0;
      if (stepX.Y > 0 && stepX.Y > stepX.X && stepY.X < 0 && stepY.X < stepY.Y) {
        orientation = 90;
      }
      else if (stepX.X < 0 && stepX.X < stepX.Y && stepY.Y < 0 && stepY.Y < stepY.X) {
        orientation = 180;
      }
      else if (stepX.Y < 0 && stepX.Y < stepX.X && stepY.X > 0 && stepY.X > stepY.Y) {
        orientation = 270;
      }

      return orientation;
    }

    public static PointF ConvertToTenthMM(PointF point, int resolution)
    {
      // One inch is 254 tenths of a millimetre. Example: 300 px at 300 dpi gives 254. A resolution
      // of 0 gives infinite or NaN values, not an exception.
      return new PointF(point.X * 254f / resolution, point.Y * 254f / resolution);
    }

    /// <summary>
    ///   Calculates the transformation between the variant 1 to the variant 2 image.
    /// </summary>
    public static Transformation CalcImgTrafo_Var1ToVar2(Transformation trafoRefToVar1, Transformation trafoRefToVar2)
    {
      // Applies trafoRefToVar2 first, then the inverse of trafoRefToVar1.
      return trafoRefToVar1.GetInverted() * trafoRefToVar2;
    }

    /// <summary>
    ///   Calculates the transformation which rotates all possible zones about a multiple of 90° which rotated the input
    ///   image upright.
    /// </summary>
    /// <param name="inputVariant"></param>
    public static Transformation CalcImgUprightTrafo(ImageVariantInstance inputVariant)
    {
      PageInstance pageInstance = inputVariant.PageInstance;

      return CalcImgTrafo_Var1ToVar2(inputVariant.Transformation.Trafo, pageInstance.UprightTransformation.Trafo);
    }

    /// <summary>
    ///   Calculates the transformation between the variant 1 to the variant 2 zone.
    /// </summary>
    /// <param name="resolution">resolution in dpi</param>
    public static Transformation CalcZoneTrafo_Var1ToVar2(Transformation trafoRefToVar1, Transformation trafoRefToVar2,
      int resolution)
    {
      // Only the translation carries a unit. The matrix elements are ratios and stay as they are,
      // while the offset goes from pixels to tenths of a millimetre.
      Transformation trafo = CalcImgTrafo_Var1ToVar2(trafoRefToVar1, trafoRefToVar2).GetInverted();
      trafo.Offset = ConvertToTenthMM(trafo.Offset, resolution);
      return trafo;
    }

    /// <summary>
    ///   Calculates the transformation which rotates all possible zones about a multiple of 90° which rotated the input
    ///   image upright.
    /// </summary>
    /// <param name="inputVariant"></param>
    public static Transformation CalcZoneUprightTrafo(ImageVariantInstance inputVariant)
    {
      PageInstance pageInstance = inputVariant.PageInstance;
      var referenceVariant = pageInstance.SelectInstance(SourceInstance.DefaultVariantName_Reference) as ImageVariantInstance;

      // Without a reference variant there is no resolution to convert with, so the identity is
      // returned.
      if (referenceVariant == null)
        return new Transformation();

      return CalcZoneTrafo_Var1ToVar2(inputVariant.Transformation.Trafo, pageInstance.UprightTransformation.Trafo,
        (int) referenceVariant.XResolution);
    }

    private static RectangleF MakeRectangle(PointF[] points)
    {
      // With an empty array this returns a rectangle built from the MaxValue and MinValue starting
      // values. Callers here always pass four points.
      float minX = float.MaxValue, minY = float.MaxValue;
      float maxX = float.MinValue, maxY = float.MinValue;
      foreach (PointF point in points) {
        minX = Math.Min(point.X, minX);
        minY = Math.Min(point.Y, minY);
        maxX = Math.Max(point.X, maxX);
        maxY = Math.Max(point.Y, maxY);
      }
      var rectF = new RectangleF(minX, minY, maxX - minX, maxY - minY);
      return rectF;
    }

    private static int Round(float val)
    {
      return (int) Math.Round(val);
    }

    private static bool AreEqual(double a, double b)
    {
      // The tolerance is absolute. It is meant for values near 0 and 1, like the matrix elements
      // and small offsets compared here.
      return Math.Abs(a - b) < 0.0001;
    }
    #endregion
  }
}
