/*
 * Mutable value type grouping four corner points, each with a char field, plus scale pairs, a
 * rotation angle, a fit size, a bit depth and a preference. Its default instance has every field
 * zero.
 */
namespace DrabeTix.Extraction.Result;

public struct ImgTrafoPar
{
    public char  CornerUsed1;
    public char  CornerUsed2;
    public char  CornerUsed3;
    public char  CornerUsed4;
    public int CornerX1;
    public int CornerX2;
    public int CornerX3;
    public int CornerX4;
    public int CornerY1;
    public int CornerY2;
    public int CornerY3;
    public int CornerY4;
    public int ScaleImgX;
    public int ScaleImgY;
    public int ScaleOriX;
    public int ScaleOriY;
    public int RotAngle;
    public int    FitWidth;
    public int FitHeight;
    public int   BitsPerPixel;
    public int   Preference;
}
