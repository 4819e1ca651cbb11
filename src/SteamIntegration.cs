/*
 * Wraps Steamworks achievements for the rest of the game and is kept across scene loads. When
 * Steam is ready at start, it reads the user's persona name and registers an overlay callback.
 */
using UnityEngine;

public class SteamIntegration : MonoBehaviour
{
	public string steamUser;
	Achievements achList;
	
	public enum Achievements
	{
		/// <summary>
		/// Member names are sent as the achievement API names, so renaming a member changes which
		/// achievement is set or read.
		/// </summary>
		ACH_TUTORIAL_SECRET, ACH_HEHADITCOMING, ACH_CLEARED_1, ACH_ACED_1, ACH_CLEARED_10, ACH_ACED_10, ACH_CLEARED_ALL, ACH_ACED_ALL, ACH_COLLECTABLE_5, ACH_COLLECTABLE_10, ACH_COLLECTABLE_15, ACH_COLLECTABLE_20, 
		ACH_HEAD_JUMPER, ACH_MULTIPLAYERPLAYED_1, ACH_MULTIPLAYERPLAYED_100, ACH_KILLS_500, ACH_SHOTSFIRED_10000, ACH_ENVIRONMENTKILLS_100, ACH_ANIMAL_LOVER, ACH_MEDAL_HUNTER, ACH_HEAD_HUNTER, ACH_GRENADESTHROWN_200,
		ACH_ALL_ACHIEVED
	}
	
	protected Steamworks.Callback<Steamworks.GameOverlayActivated_t> m_GameOverlayActivated;


	void Awake ()
	{
		DontDestroyOnLoad(this);
	}
	
	void Start ()
	{
		if(SteamManager.Initialized)
		{
			steamUser = Steamworks.SteamFriends.GetPersonaName();

			m_GameOverlayActivated = Steamworks.Callback<Steamworks.GameOverlayActivated_t>.Create(OnGameOverlayActivated);
		}
	}

	void OnGameOverlayActivated (Steamworks.GameOverlayActivated_t pCallback)
	{
	}
	

	public void UnlockAchievement (Achievements achievement)
	{
		Steamworks.SteamUserStats.SetAchievement(achievement.ToString());
	}

	public bool CheckForAllCompletion ()
	{
		bool complete = false;

		// Casts each index from 0 to n-1 to the enum, which matches its members because they use
		// the default sequential values; achList only supplies the type. It returns false at the
		// first unearned achievement and skips ACH_ALL_ACHIEVED itself.
		for(int i = 0; i<System.Enum.GetValues(achList.GetType()).Length; i++) 
		{
     	   Achievements achievement = (Achievements)i;

     	   if(achievement == Achievements.ACH_ALL_ACHIEVED)
     	   {
     	   		continue;
     	   }

     	   Steamworks.SteamUserStats.GetAchievement(achievement.ToString(), out complete);
     	   
     	   if(complete == false)
     	   {
     	   		return false;
     	   }
		}

		return true;
	}
}
