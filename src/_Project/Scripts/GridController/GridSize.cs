/// <summary>
/// Constants for the 5 by 5 grid, its 25 cases and spacing.
/// </summary>
public class GridSize {
	public const int GRID_CASE_QTY = 25;
	public const int GRID_DIMENSION = 5;
	public const int GRID_CASE_SPACING_X = 202;
	public const int GRID_CASE_SPACING_Y = 196;
    public const int REEL_SLOT_SPACING = 200;
}
