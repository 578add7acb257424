/*
 * Static shared event channels; the achievement events are created here, while hitTheGroundEvent
 * stays null until assigned.
 */
using UnityEngine;
using UnityEngine.Events;

public class AchievementUnlocked : UnityEvent<AchievementType> { }
public class AchievementProgress : UnityEvent<AchievementType> { }

public static class EventTracker
{
    public static UnityEvent<Entity, float> hitTheGroundEvent;

    public static AchievementUnlocked achievementUnlocked = new AchievementUnlocked();
    public static AchievementProgress achievementProgress = new AchievementProgress();
}
