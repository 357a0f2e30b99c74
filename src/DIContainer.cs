using UnityEngine;

/// <summary>
/// Dependancy Injection singleton class to manage services
/// </summary>
public static class DIContainer
{
    /// <summary>
    /// Service for Multitouch gesture callbacks
    /// </summary>
    private static MultitouchGestureService m_multitouchGestureService;

    /// <summary>
    /// Service for player preferences
    /// </summary>
    private static PlayerPrefsService m_playerPrefsService;

    /// <summary>
    /// Service for audio
    /// </summary>
    private static AudioService m_audioService;

    private static Chimera.Library.Components.Interfaces.IAnalyticsSystem m_analyticsSystem;

    /// <summary>
    /// Event to update all added services in DIContainer
    /// </summary>
    public static event OnUpdateHandler OnUpdate;

    /// <summary>
    /// Delegate declaration for update 
    /// </summary>
    public delegate void OnUpdateHandler();

    /// <summary>
    ///  Instance of multitouch gesture service
    /// </summary>
    internal static MultitouchGestureService MultitouchGestureService
    {
        get
        {
            if (m_multitouchGestureService == null)
            {
                m_multitouchGestureService = new MultitouchGestureService();
                OnUpdate += m_multitouchGestureService.Update;
            }
            return m_multitouchGestureService;
        }
    }

    /// <summary>
    /// Instance of Player Prefe service
    /// </summary>
    public static PlayerPrefsService PlayerPrefs
    {
        get
        {
            return m_playerPrefsService ?? (m_playerPrefsService = new PlayerPrefsService());
        }
    }

    public static AudioService AudioManager
    {
        get
        {
            return m_audioService ?? (m_audioService = new AudioService());
        }
    }

    public static Chimera.Library.Components.Interfaces.IAnalyticsSystem FlurryService 
    {
        get
        {
            return null;
        }
    }

    public static void Update()
    {
        if (OnUpdate != null)
            OnUpdate();
    }

    public static void DestroyAll()
    {
        //Destroy services
        OnUpdate = null;
        m_audioService = null;
        m_playerPrefsService = null;
        m_multitouchGestureService = null;
    }
}
