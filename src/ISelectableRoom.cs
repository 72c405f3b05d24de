/// <summary>
/// Contract for rooms that can be selected, deselected and report a SelectId.
/// </summary>
interface ISelectableRoom
{
    void Select();
    void Deselect();
    SelectId GetId();
}
