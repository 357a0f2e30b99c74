/*
 * Downloads and caches two asset bundles, a scene and a resources bundle, for each of episodes 2
 * and 3, keyed by a per-episode version number. Start reads saved versions and starts server
 * version checks. It then builds the platform URLs and loads any episode whose two bundles are
 * already cached at that version. Each load coroutine writes its download progress to a field,
 * hands the finished bundle to a ResourceLoader static field and sets a loaded flag.
 * CheckCachingReady marks an episode cached once both of its flags are set, and WWWProcess tracks
 * the requests still in flight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AssetBundleLoader : MonoBehaviour
{
	public bool DebugAssetLoad = false;

	public bool ClearCacheOnStart = false;

	/// <summary>
	/// Tags which bundle a coroutine handles; version checks reuse the Scene values to mean the
	/// whole episode.
	/// </summary>
	public enum EpisodeType
	{ 
		Episode1Scene,
		Episode1Resource,		
		Episode2Scene,
		Episode2Resource,
		Episode3Scene,
		Episode3Resource
	}

	public bool				EP2Cached = false;

	private bool			EP2SzeneLoaded = false;
	private bool 			EP2ResourcesLoaded = false;

	public bool 			DownloadingEP2 = false;
	private float 			DownloadProgressEP2 = 0.0f;
	private float 			DownloadProgressEP2Res = 0.0f;

	public bool 			EP3Cached = false;

	private bool			EP3SzeneLoaded = false;
	private bool 			EP3ResourcesLoaded = false;

	public bool 			DownloadingEP3 = false;
	private float 			DownloadProgressEP3 = 0.0f;
	private float 			DownloadProgressEP3Res = 0.0f;

	/// <summary>
	/// A request is added when load starts it and removed when it finishes, whether it succeeded or
	/// failed.
	/// </summary>
	private List<WWW> WWWProcess = new List<WWW>();
	
	public string ServerUrl = "http://downloads.example/episodefiles/";

	#region UrlProperties
	private string URLEP2Scene = string.Empty;
	private string URLEP2Resources = string.Empty;

	public string URLEP2VersionCheck = string.Empty;

	public string URLEP2SceneAndroid = string.Empty;
	public string URLEP2ResourcesAndroid = string.Empty;

	public string URLEP2SceneiOS = string.Empty;
	public string URLEP2ResourcesiOS = string.Empty;
	
	/// <summary>
	/// Passed to the cache as the bundle version. A nonzero saved value replaces it, and a server
	/// reply can raise it.
	/// </summary>
	public int EP2Version = 1;
	
	private string URLEP3Scene = string.Empty;
	private string URLEP3Resources = string.Empty;

	public string URLEP3VersionCheck = string.Empty;

	public string URLEP3SceneAndroid = string.Empty;
	public string URLEP3ResourcesAndroid = string.Empty;
	
	public string URLEP3SceneiOS = string.Empty;
	public string URLEP3ResourcesiOS = string.Empty;
	
	public int EP3Version = 1;
	#endregion

	/// <summary>
	/// SetPlatformDownloadUrl must run before CheckCacheEpisodes, because the URLs are empty until
	/// then. Version replies arrive in later frames, so the cache check uses the saved or inspector
	/// version.
	/// </summary>
	void Start ()
	{
		CheckDownloadVersion();
		SetPlatformDownloadUrl();
		CheckCacheEpisodes();
	}

	public void CheckDownloadVersion()
	{
		// The default of 0 means no version was saved, so the inspector value is kept.
		int EP2DownloadVersion = PlayerPrefs.GetInt("EP2DownloadVersion", 0);
		int EP3DownloadVersion = PlayerPrefs.GetInt("EP3DownloadVersion", 0);

		if(EP2DownloadVersion != 0)
		{
			EP2Version = EP2DownloadVersion;
		}

		if(EP3DownloadVersion != 0)
		{
			EP3Version = EP3DownloadVersion;
		}

		// Both checks run in parallel, and the episode tag picks which version field each reply
		// updates.
		WWW request2 = new WWW(ServerUrl + URLEP2VersionCheck);
		WWW request3 = new WWW(ServerUrl + URLEP3VersionCheck);
		StartCoroutine(WaitForRequest(request2, EpisodeType.Episode2Scene));
		StartCoroutine(WaitForRequest(request3, EpisodeType.Episode3Scene));
	}

	public void SetPlatformDownloadUrl()
	{
		// Every platform other than iPhone gets the Android URLs.
		bool iOS = Application.platform == RuntimePlatform.IPhonePlayer;
		URLEP2Scene = ServerUrl+(iOS ? URLEP2SceneiOS : URLEP2SceneAndroid);
		URLEP2Resources = ServerUrl+(iOS ? URLEP2ResourcesiOS : URLEP2ResourcesAndroid);

		URLEP3Scene = ServerUrl+(iOS ? URLEP3SceneiOS : URLEP3SceneAndroid);
		URLEP3Resources = ServerUrl+(iOS ? URLEP3ResourcesiOS : URLEP3ResourcesAndroid);
	}

	/// <summary>
	/// Each bundle counts for half. For example, scene 1.0 and resources 0.4 give 0.5 + 0.2 = 0.7.
	/// </summary>
	public float DownloadProgressEpisode2()
	{
		float FirstDownload = DownloadProgressEP2 / 2;
		float SecondDownload = DownloadProgressEP2Res / 2;
		return FirstDownload + SecondDownload;
	}

	public float DownloadProgressEpisode3()
	{
		float FirstDownload = DownloadProgressEP3 / 2;
		float SecondDownload = DownloadProgressEP3Res / 2;
		return FirstDownload + SecondDownload;
	}

	public void CheckCacheEpisodes()
	{
		// The episode loads here only if both bundles are cached at the current version. Otherwise
		// it waits for an explicit DownloadEpisode2 call.
		if(Caching.IsVersionCached(URLEP2Scene, EP2Version)==true
			&& Caching.IsVersionCached(URLEP2Resources, EP2Version)==true)
		{
			DownloadEpisode2();
		}

		if(Caching.IsVersionCached(URLEP3Scene, EP3Version)==true
			&& Caching.IsVersionCached(URLEP3Resources, EP3Version)==true)
		{
			DownloadEpisode3();
		}
	}

	public void ClearCache()
	{
		Debug.Log("Clear Cache ep2:"+EP2Version+ " ep3:"+EP3Version );
		// CleanCache removes every cached bundle, for both episodes.
		Caching.CleanCache();
	}

	public void CacheDebugInfos()
	{
		Debug.Log("spaceUsed: "+Caching.spaceOccupied+ " maximumAvailableDiskSpace: "+Caching.maximumAvailableDiskSpace);
		// expirationDelay is in seconds, so dividing by 60 twice logs whole hours.
		Debug.Log("expirationDelay: "+ Caching.expirationDelay / 60/60);
	}

	/// <summary>
	/// Runs after each successful bundle. An episode becomes cached, and stops counting as
	/// downloading, only when both its bundles are in.
	/// </summary>
	private void CheckCachingReady()
	{
		if(EP2SzeneLoaded && EP2ResourcesLoaded)
		{
			EP2Cached = true;
			DownloadingEP2 = false;
		}

		if(EP3SzeneLoaded && EP3ResourcesLoaded)
		{
			EP3Cached = true;
			DownloadingEP3 = false;
		}
	}

	public void DownloadEpisode2()
	{
		// A scene bundle already held by ResourceLoader counts as loaded, so no request is made.
		if(EP2Cached == false)
		{
			DownloadingEP2 = true;
			if(ResourceLoader.assetBundleSceneEP2 == null)
			{
				StartCoroutine(load(EpisodeType.Episode2Scene, URLEP2Scene, EP2Version));
				StartCoroutine(load(EpisodeType.Episode2Resource, URLEP2Resources, EP2Version));
			}
			else
			{
				EP2Cached = true;
			}
		}
	}

	public void DownloadEpisode3()
	{
		if(EP3Cached == false)
		{
			DownloadingEP3 = true;
			if(ResourceLoader.assetBundleSceneEP3 == null)
			{
				StartCoroutine(load(EpisodeType.Episode3Scene, URLEP3Scene, EP3Version));
				StartCoroutine(load(EpisodeType.Episode3Resource, URLEP3Resources, EP3Version));
			}
			else
			{
				EP3Cached = true;
			}
		}
	} 

	IEnumerator load(EpisodeType ep, string url, int version)
	{
		// LoadFromCacheOrDownload needs the cache to be ready, so this waits one frame at a time.
		while (!Caching.ready)
			yield return null;

        Debug.Log("url:" + url);
		
		// The same URL and version are served from the cache; a higher version downloads the
		// bundle again.
		WWW www = WWW.LoadFromCacheOrDownload(url, version);
        WWWProcess.Add(www);

        while (!www.isDone)
        {
            // Progress is copied every frame into the field for this bundle, which feeds
            // DownloadProgressEpisode2 and DownloadProgressEpisode3.
            if (ep == EpisodeType.Episode2Scene)
            {
                DownloadProgressEP2 = www.progress;
            }
            else if (ep == EpisodeType.Episode2Resource)
            {
                DownloadProgressEP2Res = www.progress;
            }

            if (ep == EpisodeType.Episode3Scene)
            {
                DownloadProgressEP3 = www.progress;
            }
            else if (ep == EpisodeType.Episode3Resource)
            {
                DownloadProgressEP3Res = www.progress;
            }	
            yield return null;
        }

        // On failure the whole cache is cleared and the episode's downloading flag is reset. Its
        // loaded flag stays false, so the episode is not marked cached. The else branch covers
        // both Episode3 types.
        if (www.error != null)
        {
            Debug.Log("Error WWW" + www.error);

            ClearCache();

            if (ep == EpisodeType.Episode2Scene || ep == EpisodeType.Episode2Resource)
            {
                DownloadingEP2 = false;
            }
            else
            {
                DownloadingEP3 = false;
            }
            WWWProcess.Remove(www);
            www.Dispose();
        }
        else
        {
            // Load and retrieve the AssetBundle
            if (ep == EpisodeType.Episode2Scene)
            {
                // Other code reads the bundles through these ResourceLoader static fields.
                ResourceLoader.assetBundleSceneEP2 = www.assetBundle;
                Debug.Log("Download Done assetBundleSceneEP2");
                EP2SzeneLoaded = true;
            }
            else if (ep == EpisodeType.Episode2Resource)
            {
                ResourceLoader.assetBundleEP2 = www.assetBundle;
                Debug.Log("Download Done assetBundleEP2");
                EP2ResourcesLoaded = true;
            }
            else if (ep == EpisodeType.Episode3Resource)
            {
                ResourceLoader.assetBundleEP3 = www.assetBundle;
                Debug.Log("Download Done assetBundleEP3");
                EP3ResourcesLoaded = true;
            }
            else if (ep == EpisodeType.Episode3Scene)
            {
                ResourceLoader.assetBundleSceneEP3 = www.assetBundle;
                Debug.Log("Download Done assetBundleSceneEP3");
                EP3SzeneLoaded = true;
            }

            CheckCachingReady();

            // The request is dropped only after its bundle has been handed over.
            WWWProcess.Remove(www);
            www.Dispose();
        }
	}

    public int getDownloadCount()
    {
        return WWWProcess.Count;
    }

    /// <summary>
    /// Unload(true) also unloads objects already taken from the bundle of each pending request. An
    /// exception stops the loop, so later entries are skipped.
    /// </summary>
    void OnDisable()
    {
        try
        {
            Debug.Log("OnDisable Start");
            foreach (WWW process in WWWProcess)
            {
                process.assetBundle.Unload(true);
                process.Dispose();
            }

            Debug.Log("OnDisable Done");
        }
        catch
        {
            Debug.Log("OnDisable Catch");
        }
    }

    IEnumerator WaitForRequest(WWW www, EpisodeType ep)
    {
        // Resumes once the request has finished.
        yield return www;

        // check for errors
        if (www.error == null)
        {
            string downloadVersion = www.text;
            try
            {
                if (ep == EpisodeType.Episode2Scene)
                {
                    // The server version is kept only if it is not lower than the current one.
                    // With 3 stored, a reply of "2" leaves 3, and "4" saves 4. Non-numeric text
                    // throws, the catch below handles it, and nothing is saved.
                    int serverVersion = int.Parse(downloadVersion);
                    if (EP2Version <= serverVersion)
                    {
                        EP2Version = serverVersion;
                        PlayerPrefs.SetInt("EP2DownloadVersion", EP2Version);
                    }
                }
                else if (ep == EpisodeType.Episode3Scene)
                {
                    int serverVersion = int.Parse(downloadVersion);
                    if (EP3Version <= serverVersion)
                    {
                        EP3Version = serverVersion;
                        PlayerPrefs.SetInt("EP3DownloadVersion", EP3Version);
                    }
                }

                Debug.Log("WWW Version Check: " + www.text);
                // Saves the raised version so the next Start uses it without waiting for the
                // server.
                PlayerPrefs.Save();
            }
            catch
            {
                Debug.Log("Http Version Error");
            }
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }
    }
}
