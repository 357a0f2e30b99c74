/*
 * Uses Unity's JNI bridge to start a Java dialog activity from the current Android activity,
 * passing a product id and a boolean init flag as intent extras. A second method asks a static
 * method on that Java class to start an update service.
 */
using UnityEngine;

public class KiiToChinaManager
{
    /// <summary>
    /// Constants used as the intent extra keys and the product value.
    /// </summary>
    public const string PRODUCT_ID = "108-001";
    public const string INTENT_EXTRA_PRODUCT_ID = "INTENT_EXTRA_PRODUCT_ID";
    public const string INTENT_EXTRA_INIT_PARSE = "INTENT_EXTRA_INIT_PARSE";

    public static void startKiiPaymentDialogActivity()
    {

        // UnityPlayer exposes the running activity through its static currentActivity field.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {

            //Get current Android Activity from UnityPlayer:
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

            //Prepare Intent:
            AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", jo, 
                    new AndroidJavaClass("de.gartenia.kiitochinalib.KiiStartDialogActivity"));

            //Set extras:
            intent.Call<AndroidJavaObject>("putExtra", INTENT_EXTRA_PRODUCT_ID, 
                                                new AndroidJavaObject("java.lang.String", PRODUCT_ID));

            // Passed as a boolean extra, unlike the product id, which is wrapped in a Java String.
            intent.Call<AndroidJavaObject>("putExtra", INTENT_EXTRA_INIT_PARSE, true);

            //"Start Intent":
            jo.Call("startActivity", intent); 

            //Error handling:
            if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
            {
                // A pending Java exception is logged, described and cleared so that it does not
                // surface on the next JNI call.
                Debug.LogError("Exception occurred while attempting to start KiiStartDialogActivity - is the AndroidManifest.xml incorrect?");
                AndroidJNI.ExceptionDescribe();
                AndroidJNI.ExceptionClear();
            }
        }

    }

    public static void registerKiiUpdateService () {

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass jlc = new AndroidJavaClass("de.gartenia.kiitochinalib.KiiStartDialogActivity");
            // The static Java method receives the current activity as its only argument.
            jlc.CallStatic("startKiiUpDateService", jo);
        }
    }
}
