/*
 * Tracks achievement progress for the singleton and mirrors unlocks to Steam. Initialize seeds
 * pickup counters from the player and subscribes once to EventTracker's progress and unlocked
 * events. CheckAchievement turns progress reports into unlock events, and AchievementUnlocked
 * records each unlock in the shared dictionary, saves it to PlayerPrefs and pushes it to Steam.
 * Unlock flags live in a static dictionary loaded from PlayerPrefs, while the counters belong to
 * the instance and are reseeded on every Initialize call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Steamworks;
using Alchemy;

public class AchievementTracker: Singleton<AchievementTracker>
{
	/// <summary>
	/// Guards the one-time load and listener registration in Initialize, so repeat calls only
	/// reseed the counters.
	/// </summary>
	bool inited = false;
	/// <summary>
	/// Jump pickups seen; starts at the player's default jump count, and 0 means none yet.
	/// </summary>
	int jumpCount = 0;
	/// <summary>
	/// Explosive pickups seen; seeded from the gun's hitPoint only when the player can shoot,
	/// otherwise 0.
	/// </summary>
	int explosiveCount = 0;
	/// <summary>
	/// Health counter seeded from maxHealth and raised by one per life upgrade event.
	/// </summary>
	int lifeUpgrade = 0;
	Player player;

	/// <summary>
	/// Static unlock flags keyed by achievement, shared by every instance and kept for the whole
	/// process; all twelve start false until LoadAchievements overwrites them.
	/// </summary>
	static Dictionary<AchievementType, bool> achievements = new Dictionary<AchievementType, bool>(){
		{ AchievementType.BombPowerUp, false}, { AchievementType.DoubleJumpPowerUp, false}, {AchievementType.ExplosiveUpgradesComplete , false}, {AchievementType.FinishTheGame, false}, {AchievementType.FullCompletion, false}, {AchievementType.ItemsCollected, false}, {AchievementType.JournalComplete, false}, {AchievementType.JumpPowerUp, false},{AchievementType.LifeUpgradesComplete, false}, {AchievementType.MapComplete, false}, {AchievementType.PushPowerUp, false}, {AchievementType.SprintPowerUp, false}
	};
	

	/// <summary>
	/// Steam-side record pairing an achievement with its display name, description and an achieved
	/// flag that UnlockAchievement sets.
	/// </summary>
	private class Achievement_t
	{		
		public AchievementType m_eAchievementID;
		public string m_strName;
		public string m_strDescription;
		public bool m_bAchieved;


		/// <summary>
		/// Creates an Achievement. You can find your these in the Steam Partner site, by clicking on
		/// your game, then the Stats & Achievements button.
		/// You can find the Steam API Names (Which you will need) by clicking on the image for the
		/// achievement you want, which will bring up a pop up box which will have all the API
		/// information， including the API Name.
		/// </summary>
		/// <param name="achievementID">The "API Name Progress Stat" used to uniquely identify the achievement.</param>
		/// <param name="name">The "Display Name" that will be shown to players in game and on the Steam Community.</param>
		/// <param name="desc">The "Description" that will also be shown to players in game and on the Steam Community.</param>
		public Achievement_t(AchievementType achievementID, string name, string desc)
		{            
			m_eAchievementID = achievementID;
			m_strName = name;
			m_strDescription = desc;
			m_bAchieved = false;
		}
	}

    /// <summary>
    /// Indexed by the achievement's integer value in AchievementUnlocked, so an entry's position in
    /// this array must equal the enum value it holds.
    /// </summary>
    private Achievement_t[] steamAchievements = new Achievement_t[] 
    {
		new Achievement_t(AchievementType.JumpPowerUp, "Jumper", "Find the jump upgrade"),
		new Achievement_t(AchievementType.PushPowerUp, "Push it!", "Find the push upgrade"),
		new Achievement_t(AchievementType.BombPowerUp, "Bang!", "Find the explosive upgrade"),
		new Achievement_t(AchievementType.SprintPowerUp, "Gotta go faster!", "Find the sprint upgrade"),
		new Achievement_t(AchievementType.DoubleJumpPowerUp, "Double jumper", "Find the double jump upgrade"),
		new Achievement_t(AchievementType.MapComplete, "Apprentice the explorer", "Complete the map in 'Dynamic' mode"),
		new Achievement_t(AchievementType.ItemsCollected, "Hoarder", "Find all upgrades"),
		new Achievement_t(AchievementType.ExplosiveUpgradesComplete, "Big Bang!", "Find all explosive upgrades"),
		new Achievement_t(AchievementType.LifeUpgradesComplete, "Bring it on!", "Find all health upgrades"),
		new Achievement_t(AchievementType.FinishTheGame,"Bad Apprentice!", "Finish the game"),
		new Achievement_t(AchievementType.FullCompletion, "Instant karma", "Finish the game with %100 completion rate"),
		new Achievement_t(AchievementType.JournalComplete, "Scholar", "Complete the journal")
	};

    /// <summary>
    /// Only logs when Steam is not initialized; AchievementUnlocked has already set and saved the
    /// local flag before this call.
    /// </summary>
    void UnlockAchievement(Achievement_t achievement)
    {
        if (!SteamManager.Initialized)
        {
            Debug.LogError("SteamManager is not initialized!");
            return;
        }
        achievement.m_bAchieved = true;
        SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());
		// Stats are stored at the end of the frame in a coroutine; each unlock starts its own
		// coroutine, so several unlocks in one frame each call StoreStats.
		StartCoroutine(StoreStatsCoroutine(achievement));
        
    }

	IEnumerator StoreStatsCoroutine(Achievement_t achievement)
	{
		yield return new WaitForEndOfFrame();
		SteamUserStats.StoreStats();
		Debug.Log("Should be unlocked: " + achievement.m_eAchievementID.ToString());
	}

	public void Initialize()
	{
		// Fills player through Utils.SetObject only while the field is unset, so later calls reuse
		// the same Player.
		if(!player) Utils.SetObject(out player);

		jumpCount = player.defaultJumpCount;
		// Example: a gun hitPoint of 2 with canShoot true seeds 2, so the next bomb pickup lands
		// in the count-2 branch of CheckAchievement.
		explosiveCount = player.gun.hitPoint * (player.canShoot ? 1 : 0);
		lifeUpgrade = player.maxHealth;

		// Listeners are added only once; adding them on every call would make each progress event
		// run CheckAchievement several times.
		if(!inited){
			LoadAchievements();
			EventTracker.achievementProgress.AddListener(CheckAchievement);
			EventTracker.achievementUnlocked.AddListener(AchievementUnlocked);
			inited = true;
		}

	}

	public void LoadAchievements()
	{
		// Skips loading unless SaveAchievements has written the AchievementsSaved marker as 1,
		// leaving all flags at their defaults.
		if(!PlayerPrefs.HasKey("AchievementsSaved")) return;

		if(PlayerPrefs.GetInt("AchievementsSaved") != 1) return;

		// Treats each index from 0 to count-1 as an AchievementType value; a missing key reads as
		// 0, which loads as false.
		for(int i = 0; i < achievements.Keys.Count; i ++){
			achievements[(AchievementType)i] =  PlayerPrefs.GetInt(((AchievementType)i).ToString()) == 1;

			Debug.Log((AchievementType)i + ": " + PlayerPrefs.GetInt(((AchievementType)i).ToString()));
		}
	}

	/// <summary>
	/// Writes every flag as 1 or 0 under its enum name, then the marker that LoadAchievements
	/// checks, and flushes PlayerPrefs to disk.
	/// </summary>
	public void SaveAchievements()
	{
		

		foreach(var s in achievements){
			PlayerPrefs.SetInt(s.Key.ToString(), s.Value ? 1 : 0);	
		}

		PlayerPrefs.SetInt("AchievementsSaved", 1);
		PlayerPrefs.Save();

	}

	/// <summary>
	/// Listener for achievementUnlocked: marks the flag, saves all flags, then unlocks the Steam
	/// entry whose array index equals the enum's integer value.
	/// </summary>
	void AchievementUnlocked(AchievementType type)
	{
		Debug.Log("Unlocking " + type.ToString());
		achievements[type] = true;
		SaveAchievements();
		UnlockAchievement(steamAchievements[(int)type]);
	}

	/// <summary>
	/// Listener for achievementProgress; the unlock events it raises run AchievementUnlocked
	/// synchronously, so flags read later in the same call already reflect them.
	/// </summary>
	void CheckAchievement(AchievementType type)
	{
		switch(type){
			case AchievementType.BombPowerUp:
				// Counter walk from 0: the first pickup makes it 1 and unlocks BombPowerUp, the
				// second makes it 2 with no unlock, the third finds 2, makes it 3 and unlocks
				// ExplosiveUpgradesComplete; later pickups only count.
				if(explosiveCount == 0){ //First time collecting this.
					explosiveCount ++;
					if(!achievements[type]){
						Debug.LogError("Explosive!");
						EventTracker.achievementUnlocked.Invoke(type);
					} 
				} else if(explosiveCount == 2){
					explosiveCount ++;
					if(!achievements[AchievementType.ExplosiveUpgradesComplete]){
						Debug.LogError("Explosive Upgrades Complete!");
						EventTracker.achievementUnlocked.Invoke(AchievementType.ExplosiveUpgradesComplete);
						// ItemsCollected goes to whichever of the three completion achievements
						// comes last, so each branch checks the other two flags.
						if(achievements[AchievementType.DoubleJumpPowerUp] 
						&& achievements[AchievementType.LifeUpgradesComplete]
						&& !achievements[AchievementType.ItemsCollected]
						){
						Debug.LogError("Hearder");
							EventTracker.achievementUnlocked.Invoke(AchievementType.ItemsCollected);
						}
					}	
				} else { //Upgrading
					explosiveCount ++;
				}
				break;
			case AchievementType.FinishTheGame: //If game is completed also check if it is 100%
				if(!achievements[AchievementType.FinishTheGame]){
					Debug.LogError("You have beat THE GAME!");
					EventTracker.achievementUnlocked.Invoke(type);
				}

				if(!achievements[AchievementType.FullCompletion]){
					
					// Progress is recalculated first, and 0.99 or more counts as full completion.
					Tracker.Instance.CalculateProgress();
					if(Tracker.Instance.progress >= 0.99f){
						Debug.LogError("You have won THE GAME!");
						EventTracker.achievementUnlocked.Invoke(AchievementType.FullCompletion);
					}
				}
				break;
			case AchievementType.JournalComplete:
				if(!achievements[AchievementType.JournalComplete]){
						Debug.LogError("Scholar");
					EventTracker.achievementUnlocked.Invoke(type);
				} 
				break;
			case AchievementType.JumpPowerUp:
				// Only the first two jump pickups matter: 0 becomes 1 and unlocks JumpPowerUp, 1
				// becomes 2 and unlocks DoubleJumpPowerUp; at 2 or more nothing changes.
				if(jumpCount == 0){
					jumpCount ++;
					if(!achievements[type]){
						Debug.LogError("Grasshoper");
						EventTracker.achievementUnlocked.Invoke(type);
					} 
				} else if(jumpCount == 1){
					jumpCount ++;
					if(!achievements[AchievementType.DoubleJumpPowerUp]){
						Debug.LogError("Double Jump!");
						EventTracker.achievementUnlocked.Invoke(AchievementType.DoubleJumpPowerUp);
						if(
						achievements[AchievementType.ExplosiveUpgradesComplete] 
						&& achievements[AchievementType.LifeUpgradesComplete]
						&& !achievements[AchievementType.ItemsCollected]
						){
						Debug.LogError("Hearder");
							EventTracker.achievementUnlocked.Invoke(AchievementType.ItemsCollected);
						}
					} 
				}	
				break;
			case AchievementType.LifeUpgradesComplete:
				// Unlocks when the counter is 6 before this event; seeded from a maxHealth of 3,
				// the fourth upgrade event is the one that finds 6 and moves it to 7.
				if(lifeUpgrade == 6){
					lifeUpgrade++;
					if(!achievements[AchievementType.LifeUpgradesComplete]){
						Debug.LogError("Bring it on!");
						EventTracker.achievementUnlocked.Invoke(AchievementType.LifeUpgradesComplete);
						if(
							achievements[AchievementType.DoubleJumpPowerUp] 
							&& achievements[AchievementType.ExplosiveUpgradesComplete]
							&& !achievements[AchievementType.ItemsCollected]

						){
							Debug.LogError("Hearder");
							EventTracker.achievementUnlocked.Invoke(AchievementType.ItemsCollected);
						}
					}
				} else {
					lifeUpgrade ++;
				}
				break;
			case AchievementType.MapComplete: //Only get called if the game is in dynamic mode
				if(!achievements[AchievementType.MapComplete]){
					Debug.LogError("Apprentice the explorer");
					EventTracker.achievementUnlocked.Invoke(type);
				} 
				break;
			case AchievementType.PushPowerUp:
				if(!achievements[AchievementType.PushPowerUp]){
					Debug.LogError("Push it");
					EventTracker.achievementUnlocked.Invoke(type);
				} 
				break;
			case AchievementType.SprintPowerUp:
				if(!achievements[AchievementType.SprintPowerUp]){
					Debug.LogError("Gotta go faster!");	
					EventTracker.achievementUnlocked.Invoke(type);
				}
				break;
		}
	}
}
