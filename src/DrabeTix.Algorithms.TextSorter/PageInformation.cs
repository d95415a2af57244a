namespace DrabeTix.Algorithms.TextSorter;

/// <summary>
/// Storage of page transformation data
/// </summary>
public class PageInformation
{
    /// <summary>
    /// Only the shifts, orientation and angle are set here. The text border and the maximum
    /// positions keep the field default of 0.
    /// </summary>
    public PageInformation()
    {
        horShift = verShift = 0;
        orientation = 0;
        angle = 0.0;
    }

    #region Properties

    private int horShift;
    /// <summary>
    /// Gets / sets the horizontal shift
    /// </summary>
    public int HorShift
    {
        get => horShift;
        set => horShift = value;
    }

    private int verShift;
    /// <summary>
    /// Gets / sets the vertical shift
    /// </summary>
    public int VerShift
    {
        get => verShift;
        set => verShift = value;
    }


    private int maxRightPos;
    /// <summary>
    /// Gets / sets the maximum right position for this page
    /// </summary>
    public int MaxRightPos
    {
        get => maxRightPos;
        set => maxRightPos = value;
    }

    private int maxBottomPos;
    /// <summary>
    /// Gets / sets the maximum bottom position for this page
    /// </summary>
    public int MaxBottomPos
    {
        get => maxBottomPos;
        set => maxBottomPos = value;
    }

    /// <summary>
    /// Any integer is stored. Nothing limits the value to the four documented ones.
    /// </summary>
    private int orientation;
    /// <summary>
    /// Gets / sets the page orientation in degrees (0,90,180 or 270)
    /// </summary>
    public int Orientation
    {
        get => orientation;
        set => orientation = value;
    }

    /// <summary>
    /// This is kept in radians while Orientation is in degrees, so convert one before combining the
    /// two.
    /// </summary>
    private double angle;
    /// <summary>
    /// Gets / sets the page rotation angle in rad
    /// </summary>
    public double Angle
    {
        get => angle;
        set => angle = value;
    }

    private int leftTextBorder;
    /// <summary>
    /// Gets / sets the left border off all text on this page
    /// </summary>
    public int LeftTextBorder
    {
        get => leftTextBorder;
        set => leftTextBorder = value;
    }

    #endregion
}
