/// <summary>
/// A tile's four neighbour slots, cast to int to index neighbours[4]. The order sets the auto-tile
/// bits: Bottom is the highest bit and Top the lowest, so an even ID has open air above.
/// </summary>
public enum Sides
{
    Bottom,
    Right,
    Left,
    Top
}
