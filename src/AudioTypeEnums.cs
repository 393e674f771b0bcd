/// <summary>
/// Which slider an AudioSourceTag's source follows.
/// </summary>
public enum AudioTypeEnums
{
    SFX,
    Music
}
