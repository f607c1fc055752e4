/// <summary>
/// Three audio channels, in order: Master, Sfx and Music.
/// </summary>
public enum AudioChannel
{
    Master,
    Sfx,
    Music
}
