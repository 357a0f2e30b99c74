/*
 * Opens m_popUp when executed, marks a popup as open on the GameController and enables the paired
 * PopupCloser's collider. If either reference is missing, nothing happens.
 */
using UnityEngine;

public class StoryInfoButton : MonoBehaviour
{
	[SerializeField]
	private GameObject m_popUp;
	[SerializeField]
	private PopupCloser m_popupCloser;

	public void OnEnable()
    {
        // The object named RedShineCollider is enabled without the sound.
        if (gameObject.name != "RedShineCollider")
        {
            DIContainer.AudioManager.PlaySound(AudioID.nw_spinningicon, "StoryInfoButton");
        }
	}

	public void Execute()
	{
		if (m_popUp != null && m_popupCloser != null)
		{
			if (GameController.Instance != null)
			{
				GameController.Instance.PopUpOpen = true;
			}
            DIContainer.AudioManager.PlaySound(AudioID.nw_ui_tapselect, "StoryInfoButton");
			m_popUp.SetActive(true);
			m_popupCloser.ActivateCollider();
		}
	}

}
