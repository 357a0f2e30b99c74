/*
 * Holds the active IPersistency backend and caches its key list, which the KEY_ properties read by
 * index 0 to 6, so SetCurrentPersistency must run before any key is read. IsFactUnlocked tests bit
 * factIndex of the facts progress and returns false without a backend.
 */
using UnityEngine;

public class PersistencyAccess
{
	private static string[] keys;

	public static IPersistency currentInterface = null;

	public static string KEY_CHAPTER {get {return keys[0];}}
	public static string KEY_PANEL {get {return keys[1];}}
	public static string KEY_FACTS {get {return keys[2];}}
	public static string KEY_LANG {get {return keys[3];}}
	public static string KEY_NEWFACTS {get {return keys[4];}}
	public static string KEY_BOOKMARK_CHAPTER {get {return keys[5];}}
	public static string KEY_BOOKMARK_PANEL {get {return keys[6];}}
	
	public static void SetCurrentPersistency(IPersistency current)
	{
		currentInterface = current;
		keys = current.GetKeys();
	}

	public static bool IsFactUnlocked(int factIndex)
	{
		bool unlocked = false;
		
		if (currentInterface != null)
		{
			int unlockedFlags = currentInterface.GetFactsProgress();
			
			// With factIndex 2 and progress 5 (binary 101), 5 AND 4 gives 4, so the fact is
			// unlocked.
			if ((unlockedFlags & (1 << factIndex)) > 0)
			{
				unlocked = true;
			}
		}

		return unlocked;
	}
}
