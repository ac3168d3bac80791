/*
 * Holds the player's chosen projectile body and trail as unlocked Achievement rewards, persists
 * them in PlayerPrefs by hash code, and resolves them to prefabs with defaults as a fallback. The
 * first instance claims Instance in Awake, restores the saved choice there and survives scene
 * loads; later duplicates destroy themselves. When a saved choice exists, Awake reads achievements
 * through SocialServicesManager.Instance, so that instance must already be set. The setters save
 * and then raise OnStyleChanged so listeners can rebuild the visuals.
 */
using System;
using UnityEngine;

public class ProjectileCustomisationManager : MonoBehaviour
{
	/// <summary>
	/// Stored values are achievement hash codes; changing either key string discards every saved
	/// choice.
	/// </summary>
	private const string BODY_PREFS_KEY = "ProjectileCustomisationManager.bodyprefskey";

	private const string TAIL_PREFS_KEY = "ProjectileCustomisationManager.tailprefskey";

	[SerializeField]
	private GameObject defaultBody;

	[SerializeField]
	private Sprite defaultBodyPreview;

	[SerializeField]
	private GameObject defaultTrail;

	[SerializeField]
	private Sprite defaultTrailPreview;

	private Achievement currentBodyAchievement;

	private Achievement currentTrailAchievement;

	public static ProjectileCustomisationManager Instance { get; internal set; }

	public GameObject CurrentBody
	{
		get
		{
			// Falls back to defaultBody when no reward is chosen or the chosen reward returns no
			// body object.
			GameObject body = null;
			if (currentBodyAchievement)
			{
				body = currentBodyAchievement.GetShipBody();
			}
			if (body)
			{
				return body;
			}
			return defaultBody;
		}
	}

	public GameObject CurrentTrail
	{
		get
		{
			// Uses the same fallback rule as CurrentBody, with GetTrailMaterial and defaultTrail.
			GameObject trail = null;
			if (currentTrailAchievement)
			{
				trail = currentTrailAchievement.GetTrailMaterial();
			}
			if (trail)
			{
				return trail;
			}
			return defaultTrail;
		}
	}

	public event Action OnStyleChanged;

	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			LoadSavedStyleAsCurrent();
		}
		else
		{
			Destroy(gameObject);
			Debug.LogWarning("Another instance of ProjectileCustomisationManager already exists. This gameobject will be destroyed.");
		}
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	private void Start()
	{
		if (Instance == this)
		{
			// Runs only for the instance that kept the singleton slot, so a duplicate destroyed in
			// Awake is not carried across scenes.
			DontDestroyOnLoad(this);
		}
	}

	/// <summary>
	/// Accepts only unlocked ShipBody rewards; null clears to default; any other reward is
	/// ignored, yet OnStyleChanged still fires.
	/// </summary>
	public void SetCurrentBody(Achievement a)
	{
		if (a && a.Unlocked && a.AchievementUnlockType == Achievement.UnlockType.ShipBody)
		{
			currentBodyAchievement = a;
			SaveCurrentStyle();
		}
		else if (!a)
		{
			currentBodyAchievement = null;
			SaveCurrentStyle();
		}
		if (this.OnStyleChanged != null)
		{
			this.OnStyleChanged();
		}
	}

	public void SetCurrentTrail(Achievement a)
	{
		// Mirrors SetCurrentBody for TrailMaterial rewards: a locked or wrong-type reward leaves
		// the choice and saved data unchanged, but listeners are still notified.
		if (a && a.Unlocked && a.AchievementUnlockType == Achievement.UnlockType.TrailMaterial)
		{
			currentTrailAchievement = a;
			SaveCurrentStyle();
		}
		else if (!a)
		{
			currentTrailAchievement = null;
			SaveCurrentStyle();
		}
		if (this.OnStyleChanged != null)
		{
			this.OnStyleChanged();
		}
	}

	public void GetCurrentStyle(out GameObject currentBodyPrefab, out GameObject currentTail)
	{
		currentBodyPrefab = CurrentBody;
		currentTail = CurrentTrail;
	}

	public void GetDefaultStyle(out GameObject defaultBodyPrefab, out GameObject defaultMaterial)
	{
		defaultBodyPrefab = defaultBody;
		defaultMaterial = defaultTrail;
	}

	public Achievement GetCurrentBodyAchievement()
	{
		return currentBodyAchievement;
	}

	public Achievement GetCurrentTrailAchievement()
	{
		return currentTrailAchievement;
	}

	public GameObject GetDefaultBody()
	{
		return defaultBody;
	}

	public Sprite GetDefaultBodyPreview()
	{
		return defaultBodyPreview;
	}

	public GameObject GetDefaultTrail()
	{
		return defaultTrail;
	}

	public Sprite GetDefaultTrailPreview()
	{
		return defaultTrailPreview;
	}

	private void SaveCurrentStyle()
	{
		// Writes both slots on each call: a chosen reward stores its hash code, and an empty slot
		// deletes its key so the next load falls back to the default.
		if (currentBodyAchievement)
		{
			PlayerPrefs.SetString(BODY_PREFS_KEY, currentBodyAchievement.GetAchievementHashCode());
		}
		else
		{
			PlayerPrefs.DeleteKey(BODY_PREFS_KEY);
		}
		if (currentTrailAchievement)
		{
			PlayerPrefs.SetString(TAIL_PREFS_KEY, currentTrailAchievement.GetAchievementHashCode());
		}
		else
		{
			PlayerPrefs.DeleteKey(TAIL_PREFS_KEY);
		}
	}

	private void LoadSavedStyleAsCurrent()
	{
		// A missing key becomes null here rather than an empty string.
		string savedBodyHash = !PlayerPrefs.HasKey(BODY_PREFS_KEY) ? null : PlayerPrefs.GetString(BODY_PREFS_KEY);
		string savedTrailHash = !PlayerPrefs.HasKey(TAIL_PREFS_KEY) ? null : PlayerPrefs.GetString(TAIL_PREFS_KEY);
		if (savedBodyHash != null || savedTrailHash != null)
		{
			Achievement[] allAchievements = SocialServicesManager.Instance.GetAchievementsManager().GetAllAchievements();
			foreach (Achievement achievement in allAchievements)
			{
				string achievementHashCode = achievement.GetAchievementHashCode();
				// Each achievement is compared with the body hash first and is compared with the
				// trail hash only if that test fails.
				if (achievementHashCode == savedBodyHash)
				{
					currentBodyAchievement = achievement;
				}
				else if (achievementHashCode == savedTrailHash)
				{
					currentTrailAchievement = achievement;
				}
			}
		}
		// Slots with no saved key end up null and therefore resolve to the default prefabs.
		if (savedBodyHash == null)
		{
			currentBodyAchievement = null;
		}
		if (savedTrailHash == null)
		{
			currentTrailAchievement = null;
		}
	}
}
