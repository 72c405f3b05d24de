/// <summary>
/// Names the four compass directions: north, south, west and east.
/// </summary>
public enum Direction
{
	North,
	South,
	West,
	East
}
