/// <summary>
/// Contract for objects that remove themselves through one Delete call.
/// </summary>
public interface IDeletable
{
    void Delete();
}
