/// <summary>
/// Enumerates achievement kinds: single power-ups, map, item and upgrade milestones, and finishing
/// or fully completing the game.
/// </summary>
public enum AchievementType
{
    JumpPowerUp,
    PushPowerUp,
    BombPowerUp,
    SprintPowerUp,
    DoubleJumpPowerUp,
    MapComplete,
    ItemsCollected,
    ExplosiveUpgradesComplete,
    LifeUpgradesComplete,
    FinishTheGame,
    FullCompletion,
    JournalComplete
}
