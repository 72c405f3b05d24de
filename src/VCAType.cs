/// <summary>
/// The first four entries match VolumeType, so casts between the two line up.
/// </summary>
public enum VCAType
{
    Global,
    BGM,
    VFX,
    SFX,
    Count // Permet A la dernier case d'un liste de prendre la valeur N ce qui permet de savoir la taille d'un liste avec enum
}
