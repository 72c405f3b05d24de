/// <summary>
/// Contract for entities that report their radius as a float.
/// </summary>
public interface ISize
{
    float GetEntityRadius();
}
