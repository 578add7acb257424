/// <summary>
/// Three difficulty levels, ordered from Casual through Normal to Hardcore.
/// </summary>
public enum Difficulty
{
    Casual,
    Normal,
    Hardcore
}
