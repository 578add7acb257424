/// <summary>
/// Background music categories: three settings plus boss and menu music.
/// </summary>
public enum MusicStyle
{
    Castle,
    Dungeon,
    Wilderness,
    Boss,
    Menu
}
