/*
 * Shows a banner for one info id on every press. It switches between the m_activated and
 * m_deactivated visuals depending on whether the model already holds that id. Uncollected infos
 * are also reported to the ChapterManager given through SetManager, and the visuals are then
 * refreshed.
 */
using UnityEngine;

public class InfoButton : ButtonAbstract
{
    private ChapterManager _chapterManager;

    private GameController m_controller;
    [SerializeField]
    private int _infoId = -1;
    [SerializeField]
    private GameObject m_infoBannerPrefab;
    [SerializeField]
    private GameObject m_activated;
    [SerializeField]
    private GameObject m_deactivated;
    private GameObject m_instantiatedBanner = null;

    public void Awake()
    {
        m_controller = GameController.Instance;
        BaseAwake();
        RefreshState();
    }

    public override void Execute()
    {
        // The banner appears on every press; only the manager call is skipped once the info is
        // collected.
        ShowInfoBanner();
        if (m_deactivated.activeSelf)
        {
            return;
        }
        if (_chapterManager != null)
        {
            _chapterManager.InfoButtonPressed(gameObject);
        }
        RefreshState();
    }

    public int GetInfoID()
    {
        return _infoId;
    }

    private void RefreshState()
    {
        // Without a GameController the visuals keep their authored state.
        if (m_controller != null)
        {
            bool isCollected = m_controller.Model.ContainsInfoId(_infoId);
            m_activated.SetActive(!isCollected);
            m_deactivated.SetActive(isCollected);
        }
    }

    public void SetManager(ChapterManager chapterManager)
    {
        _chapterManager = chapterManager;
    }

    private void ShowInfoBanner()
    {
        // The banner is created once, parented to this button and tagged with the id. Later
        // presses reuse it and restart its animation only when the animation is not playing.
        if (m_instantiatedBanner == null)
        {
            m_instantiatedBanner = Instantiate(m_infoBannerPrefab) as GameObject;
            m_instantiatedBanner.transform.parent = gameObject.transform;
            m_instantiatedBanner.GetComponent<InfoBanner>().InfoID = _infoId;
        }

        if (!m_instantiatedBanner.GetComponentInChildren<Animation>().isPlaying)
        {
            m_instantiatedBanner.GetComponentInChildren<Animation>().Play();
        }

        var labelObject = m_instantiatedBanner.transform.Find("Animation/Content/Label").gameObject;
        var label = labelObject.GetComponent<UILabelNGUI2>();
        // Both labels are refreshed from localization on each press, the title keyed by the info
        // id, and the game state is saved afterwards.
        label.text = ChBgLib.Text.LocaHelper.Tr("info_" + _infoId, ".info_" + _infoId);

        var subLabelObject = m_instantiatedBanner.transform.Find("Animation/Content/Label_sub").gameObject;
        var subLabel = subLabelObject.GetComponent<UILabelNGUI2>();
        subLabel.text = ChBgLib.Text.LocaHelper.Tr("infosub", ".infosub");

        if (GameController.Instance != null)
        {
            GameController.Instance.SaveGamestate();
        }
    }
}
