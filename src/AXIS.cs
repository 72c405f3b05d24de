/// <summary>
/// Names the three spatial axes as the values X, Y and Z.
/// </summary>
enum AXIS
{
    X,
    Y,
    Z
}
