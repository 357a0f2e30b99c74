/*
 * On start, reads the saved episode 3 bookmark from PlayerPrefs and switches the chapter selector
 * to that chapter, then moves its PanelManager to the saved panel.
 */
using UnityEngine;

public class JumpToBookmark: MonoBehaviour {

    public ChapterSelector chapterSelector;

    void Start () {
        Jump ();
    }

    void Jump(){
        int chapter = PlayerPrefs.GetInt("EP3_Bookmark_Chapter", -1);
        int panel = PlayerPrefs.GetInt("EP3_Bookmark_Panel", -1);

        Debug.Log ("JUMPING to: "+chapter+"_"+panel);
        // A missing key reads as -1, so the jump happens only when both values were saved.
        if(chapter >= 0 && panel >= 0){
            // jump to chapter
            chapterSelector.SetChapter(chapter);
            // jump to panel
            chapterSelector.chapters[chapter].GetComponent<PanelManager>().GoToPanel (panel);
        }
    }

}
