/// <summary>
/// One cell of the prototype GridGeneration map. A class, so a cell read from the grid is the
/// cell itself and changes to it stay in the grid.
/// </summary>
public class CellGeneration
{
    public CellTypeGeneration type;
    public int rotationState;
    public bool path;
    public bool roomAdded;
}
