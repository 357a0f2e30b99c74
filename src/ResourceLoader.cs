/*
 * Loads episode assets. AssetBundleLoader fills the bundles of episodes 2 and 3 once they are
 * downloaded; LoadResource takes an asset from the current episode's resource bundle when that
 * bundle holds it, and from Resources otherwise.
 */
using System;
using UnityEngine;

public static class ResourceLoader
{
	public static AssetBundle assetBundleSceneEP2;
	public static AssetBundle assetBundleEP2;
	public static AssetBundle assetBundleSceneEP3;
	public static AssetBundle assetBundleEP3;

	public static UnityEngine.Object LoadResource(string path, string name, Type type)
	{
		AssetBundle bundle = null;
		if (PersistencyAccess.currentInterface != null)
		{
			int episode = PersistencyAccess.currentInterface.GetEpisode();
			if (episode == 2)
			{
				bundle = assetBundleEP2;
			}
			else if (episode == 3)
			{
				bundle = assetBundleEP3;
			}
		}

		if (bundle != null && bundle.Contains(name))
		{
			return bundle.Load(name, type);
		}
		return Resources.Load(path);
	}
}
