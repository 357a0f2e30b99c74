/*
 * Sets the UI language when this component wakes: the first wake in a process maps the system
 * language to one of five names, and later wakes restore the saved "NW_Language" preference,
 * falling back to that mapping when none is saved.
 */
using UnityEngine;


public class LocalizationInit : MonoBehaviour
{
    public UIFont ChineseFont;
    public static LocalizationInit instance;
    public LocalizationInit() { }
    /// <summary>
    /// Static, so it outlives each instance; cleared after the first Awake, so the saved preference
    /// is skipped only on that first wake.
    /// </summary>
    public static bool appStart = true;


    void Awake()
    {
        Debug.Log(Application.systemLanguage);


        // A later component overwrites this reference with itself.
        instance = this;
        if (appStart)
        {

            //Set app language to system lang settings
            Debug.Log("LOCALIZATION: Setting app language to system language. (App start)");
            GetLanguageFromSystem();
            appStart = false;
        }
        else
        {
            if (PlayerPrefs.HasKey("NW_Language"))
            {
                Debug.Log("LOCALIZATION: Setting app language to language in PlayerPrefs.");
                Localization.language = PlayerPrefs.GetString("NW_Language");
            }
            else {
                Debug.Log("LOCALIZATION: Setting app language to system language. (no PlayerPrefs were set)");
                GetLanguageFromSystem();
            }

        }
    }

    private void GetLanguageFromSystem()
    {

        // Any unlisted system language, such as French, ends in the English default.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Chinese:
                Localization.language = "Chinese"; //Use chinese language from system 
                break;
            case SystemLanguage.Spanish:
                Localization.language = "Spanish"; //Use spanish language from system 
                break;
            case SystemLanguage.German:
                Localization.language = "German"; //Use german language from system 
                break;
            case SystemLanguage.Portuguese:
                Localization.language = "Portuguese"; //Use portuguese language from system 
                break;
            default:
                Localization.language = "English"; //Fall back to english language
                break;
        }
    }
}
