/*
 * Represents one puzzle level. It sorts its direct children by tag and component into projectiles,
 * flags, a bounding box, placeables and fixed objects, and offers queries and resets over those
 * lists. Start builds the lists outside the editor scene, and Init builds them on demand and also
 * resets the projectiles. Launching notifies every ResettableOnProjectileLaunch under the level. A
 * retry resets every ResettableOnProjectileDeath under fixed objects and placeables. Placeable
 * activation and overlap changes are relayed as level events, and the star thresholds map scores
 * to star counts.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;


public class Level : MonoBehaviour, IComparable<Level> {

	public string levelName;
	public int levelOrdinal;

	public LevelsManager.LevelGroup levelGroup;
	
	[SerializeField]
	private Achievement[] levelAchievements;
	
	public AudioClip levelMusic;
	
	[SerializeField]
	private float oneStarScore, twoStarScore, threeStarScore;

	public event Action<Level> OnUsedPlaceablesCountChanged;

	public event Action<bool> OnPlaceableOverlap;

	/// <summary>
	/// Orders levels by name with string.CompareTo, not by levelOrdinal.
	/// </summary>
	int IComparable<Level>.CompareTo(Level other) {
		return this.levelName.CompareTo(other.levelName);
	}

	public bool IsInitialised {
		get; protected set;
	}

	public void Init(bool hidePlaceables = true) {
		InitLists();
		ResetProjectiles();
		if (hidePlaceables) {
			ResetAllPlaceables();
		}
		IsInitialised = true;
	}

	/// <summary>
	/// Implemented by objects that ResetObjectsForRetry restores after a projectile dies.
	/// </summary>
	public	 interface ResettableOnProjectileDeath {
		void Reset();
	}

	/// <summary>
	/// Implemented by objects that LaunchLevelProjectiles notifies on each launch.
	/// </summary>
	public	 interface ResettableOnProjectileLaunch {
		void Reset();
	}

    protected List<Projectile> projectiles;

    /// <summary>
    /// Public so outside code can add projectiles created during play. ResetProjectiles clears the
    /// list but does not touch the projectiles themselves.
    /// </summary>
    public List<Projectile> temporaryProjectiles;

    protected List<GameObject> fixedObjects;
    protected List<Placeable> placeableObjects;
    protected List<Flag> flags;
    protected GameObject boundingBox;
	
	public virtual void InitLists() {
        fixedObjects = new List<GameObject>();

        placeableObjects = new List<Placeable>();

		projectiles = new List<Projectile>();

		temporaryProjectiles = new List<Projectile>();

		flags = new List<Flag>();

        // Only direct children are classified, and tags are checked first. Any other child counts
        // as a placeable if it has a Placeable component, otherwise as a fixed object. With
        // several BoundingBox children, the last one wins.
        foreach (Transform t in transform) {

            if (t.gameObject.CompareTag("Player")) {
                projectiles.Add(t.gameObject.GetComponent<Projectile>());
            } else if (t.gameObject.CompareTag("Flag")) {
				flags.Add(t.gameObject.GetComponent<Flag>());
			}else if (t.gameObject.CompareTag("BoundingBox")) {
                boundingBox = t.gameObject;
            } else {

				Placeable placeable = t.gameObject.GetComponent<Placeable>();
				if (placeable != null) {
	                placeableObjects.Add(placeable);
					placeable.OnActiveStateChanged += PlaceablesCountChanged;

					PlaceableOverlap overlap = placeable.GetOverlapScript();
					if (overlap != null) {
						overlap.OnOverlapStatusChanged += OverlapStatusChanged;
					}
				} else {
					fixedObjects.Add(t.gameObject);
				}
            }
        }

		// Sorted with Placeable's default comparer; AddPlaceable re-sorts to keep this order.
		placeableObjects.Sort();
		
		if (projectiles.Count == 0) {
			Debug.LogError("The level does not contain a projectile!");
		}
	}

	private void PlaceablesCountChanged() {
		if (OnUsedPlaceablesCountChanged != null) {
			OnUsedPlaceablesCountChanged(this);
		}
	}

	private void OverlapStatusChanged(bool isOverlapping) {
		if (OnPlaceableOverlap != null) {
			// The event carries whether any active placeable overlaps, not the changed status it
			// was given.
			OnPlaceableOverlap(HasOverlappedPlaceable());
		}
	}

	public bool HasOverlappedPlaceable() {
		foreach (Placeable p in placeableObjects) {
			// Only active placeables count, and each one is expected to have an overlap script.
			if (p.IsActive && p.GetOverlapScript().IsOverlapping) {
				return true;
			}	
		}
		return false;	
	}

	public bool AllFlagsActive() {
		foreach (Flag f in flags) {
			// A level with no flags reports every flag as active.
			if (!f.IsActive) {
				return false;
			}
		}

		return true;
	}

	public void ClearDebris() {
		foreach (Projectile p in projectiles) {
			p.ClearDebris();
		}
	}

	public void PrepareForUnload() {
		ClearDebris();
	}

	// Use this for initialization
	private void Start () {
		string activeSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		// In the scene named EditorScene, Start does nothing and leaves the lists for Init to
		// build.
		if (activeSceneName == "EditorScene") {
			return;
		}

	    InitLists();
		ResetAllPlaceables();
		IsInitialised = true;
	}

	public void LaunchLevelProjectiles() {
		foreach (Projectile p in projectiles) {
			p.Launch();
		}

		// GetComponentsInChildren without includeInactive covers this object and its active
		// descendants only.
		foreach (ResettableOnProjectileLaunch resettable in gameObject.GetComponentsInChildren<ResettableOnProjectileLaunch>()) {
			resettable.Reset();
		}
	}

    public void ResetProjectiles() {
        foreach (Projectile p in projectiles) {
            p.Reset(true);
        }

		foreach (Placeable p in placeableObjects) {
			PlaceableOverlap o = p.GetOverlapScript();
			if (o) {
				o.Reset();
			}
		}
		
        temporaryProjectiles.Clear();
    }

    public void ResetObjectsForRetry() {

        foreach (GameObject fixedObject in fixedObjects) {
            // Passing true includes inactive descendants, so hidden objects are reset too.
            ResettableOnProjectileDeath[] resettable = fixedObject.GetComponentsInChildren<ResettableOnProjectileDeath>(true);

            foreach (ResettableOnProjectileDeath r in resettable) {
                r.Reset();
            }
        }

        foreach (Placeable placeableObject in placeableObjects) {
            ResettableOnProjectileDeath[] resettable = placeableObject.GetComponentsInChildren<ResettableOnProjectileDeath>(true);

            foreach (ResettableOnProjectileDeath r in resettable) {
                r.Reset();
            }
        }
    }

	public void ResetPlaceable(Placeable p) {
		p.Reset();
	}

    public void ResetAllPlaceables() {
        foreach (Placeable placeableObject in placeableObjects) {
            placeableObject.Reset();
        }
    }

	public void ResetAllFlags() {
		foreach (Flag f in flags) {
			f.Reset();
		}
	}

    public Achievement[] GetLevelAchievements() {
        return levelAchievements;
    }

    public GameObject GetBoundingBox() {
        return boundingBox;
    }

    public Projectile[] GetProjectiles() {
        return projectiles.ToArray();
    }

	public ICollection<Rigidbody2D> GetActiveProjectiles() {
		List<Rigidbody2D> rbs = new List<Rigidbody2D>();
		foreach (Projectile p in GetProjectiles()) {
			Rigidbody2D rb = p.GetComponent<Rigidbody2D>();
			// Only active, non-kinematic bodies are returned, from both level and temporary
			// projectiles.
			if (rb.gameObject.activeInHierarchy && !rb.isKinematic) {
				rbs.Add(rb);
			}
		}

		foreach (Projectile p in temporaryProjectiles) {
			Rigidbody2D rb = p.GetComponent<Rigidbody2D>();
			if (rb.gameObject.activeInHierarchy && !rb.isKinematic) {
				rbs.Add(rb);
			}
		}

		return rbs;
	}

	public Flag[] GetFlags() {
		return flags.ToArray();
	}

    public Placeable[] GetPlaceables() {
        return placeableObjects.ToArray();
    }

	public Placeable[] GetActivePlaceables() {
		List<Placeable> activePlaceables = new List<Placeable>();
		foreach (Placeable p in placeableObjects) {
			if (p.IsActive) {
				activePlaceables.Add(p);
			}
		}

		return activePlaceables.ToArray();
	}

	public Placeable[] GetInactivePlaceables() {
		List<Placeable> inactivePlaceables = new List<Placeable>();
		foreach (Placeable p in placeableObjects) {
			if (!p.IsActive) {
				inactivePlaceables.Add(p);
			}
		}

		return inactivePlaceables.ToArray();
	}

    public GameObject[] GetFixed() {
		return fixedObjects.ToArray();
	}

	public int GetPlaceablesCount() {
        return placeableObjects.Count;
    }

    public int GetStarsForScore(float score) {
    
        // Thresholds are checked lowest first. With thresholds of 100, 200 and 300, a score of 250
        // gives 2 stars, 300 gives 3 and 99 gives 0.
        if (score < oneStarScore) return 0;
        if (score < twoStarScore) return 1;
        if (score < threeStarScore) return 2;
        return 3;
    
    }

    public float GetScoreForStars(int starsCount){
    
        // Any count other than 1 to 3 maps to a score of 0.
        switch (starsCount) {
            
            case 1: return oneStarScore;
            case 2: return twoStarScore;
            case 3: return threeStarScore;
            default: return 0;
        }
    
    }

	public void AddPlaceable(Placeable p, bool setParent) {
		// The list is re-sorted and the new placeable is reset before it is optionally re-parented
		// under the level.
		placeableObjects.Add(p);
		placeableObjects.Sort();
		ResetPlaceable(p);
		if (setParent) {
			p.transform.SetParent(transform);
		}
	}

	public void RemovePlaceable(Placeable p, bool destroy) {
		// The object is destroyed only if it was in the list. DestroyImmediate removes it at once
		// rather than at the end of the frame.
		if (placeableObjects.Remove(p)) {
			if (destroy) {
				DestroyImmediate(p.gameObject);
			}
		}
	}

    public void SetScoreForStars(int starsCount, float score) {
    
        // Negative scores are ignored, and counts outside 1 to 3 change nothing.
        if (score < 0) return;
    
        switch (starsCount) {
            case 1: 
                oneStarScore = score;
                break;
            
            case 2: 
                twoStarScore = score;
                break;
            
            case 3: 
                threeStarScore = score;
                break;
            
            default: break;  
        }
    
    }
    
}
