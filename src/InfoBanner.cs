using UnityEngine;

/// <summary>
/// The banner an info button shows. Tapping it opens the menu on its info.
/// </summary>
public class InfoBanner : MonoBehaviour
{
	public int InfoID { get; set; }

	/// <summary>
	/// Called by NGUI on a tap
	/// </summary>
	public void OnClick()
	{
		if (GameController.Instance != null)
		{
			GameController.Instance.OpenMenu(DragObjectType.Info, InfoID);
		}
	}
}
