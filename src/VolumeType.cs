/// <summary>
/// Four volume channels, matching VCAType's first four names but without its Count.
/// </summary>
public enum VolumeType
{
    Global,
    BGM,
    VFX,
    SFX
}
