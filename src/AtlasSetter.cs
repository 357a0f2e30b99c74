/*
 * Gives a sprite its atlas once the chapter's PanelManager fills the matching atlas slot. Unless a
 * custom name is set, the sprite is named after the enclosing panel object. OnEnable starts a
 * coroutine that polls each frame, and OnDisable clears the atlas so the next enable binds it
 * again.
 */
using UnityEngine;
using System.Collections;

public class AtlasSetter: MonoBehaviour
{
	private GameObject parentPanelObj;

	public PanelManager parentChapter;
	public int AtlasIndex = 0;
	public string CustomSpriteName = string.Empty;
	
	void Start()
	{
		// Start repeats the OnEnable setup. Once an atlas has been assigned, the null check skips
		// it.
		OnEnable();
				

	}

	void OnEnable()
	{
		UISprite sprite = gameObject.GetComponent<UISprite>() ;

		//Only check for initialization when enabled of a prior atlas ref is not available
		if ( sprite.atlas == null )
		{
			if ( parentPanelObj == null )
			{
				// The panel object is either the direct parent or the grandparent.
				if ( transform.parent.GetComponent<PanelObject>() != null )
				{
					parentPanelObj = transform.parent.gameObject;
				}
				else
				{
					parentPanelObj = transform.parent.parent.gameObject; //The bubble and the thin bubble nesting level are different
				}
			}

			StartCoroutine(SetAtlasWhenAvailable(
				sprite)
				);

			// An empty custom name means the parent panel object's name is used.
			if ( CustomSpriteName.Length < 1 )
			{
				sprite.spriteName = parentPanelObj.name;
			}
			else
			{
				sprite.spriteName = CustomSpriteName;
			}
		}

	}

	// Unhook it from atlas when disabled
	void OnDisable()
	{
		gameObject.GetComponent<UISprite>().atlas = null;
	}

	private IEnumerator SetAtlasWhenAvailable( UISprite sprite )
	{
		// Waits one frame at a time. AtlasIndex must be a valid index into mAtlas.
		while ( parentChapter.mAtlas[AtlasIndex] == null )
		{
			yield return null;
		}

		sprite.atlas = parentChapter.mAtlas[AtlasIndex];
		yield return null;
	}

}
