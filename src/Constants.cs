/// <summary>
/// Enums for gradient scope, global or local, and for gradient direction, including both diagonals.
/// </summary>
public enum GradientMode
{
    Global,
    Local,
}

public enum GradientDir
{
    Vertical,
    Horizontal,
    DiagonalLeftToRight,
    DiagonalRightToLeft
}
