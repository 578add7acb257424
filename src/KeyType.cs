/// <summary>
/// Names the input actions: move right or left, jump, shoot, sprint, pause and action.
/// </summary>
public enum KeyType
{
    Right,
    Left,
    Jump,
    Shoot,
    Sprint,
    Pause,
    Action
}
