/// <summary>
/// A cell of the 3×3 gamepad grid; the value is row*3+column.
/// </summary>
public enum GridItemPosition
{
    TOP_LEFT,
    TOP,
    TOP_RIGHT,
    LEFT,
    CENTER,
    RIGHT,
    BOTTOM_LEFT,
    BOTTOM,
    BOTTOM_RIGHT
}
