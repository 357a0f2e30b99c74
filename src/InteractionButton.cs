/*
 * Forwards presses to the ChapterManager. On enable it plays a sound and restarts the first
 * child's Animation in place of its ActiveAnimationNGUI2.
 */
using UnityEngine;

public class InteractionButton : ButtonAbstract
{
    private ChapterManager _chapterManager;

    public override void Execute()
    {
        if (_chapterManager != null)
        {
            _chapterManager.InteractionButtonPressed(gameObject);
        }
    }

    public void SetManager(ChapterManager chapterManager)
    {
        _chapterManager = chapterManager;
    }

    public void OnEnable()
    {
        // Objects named TapToContinueBlocker or Tutorial are enabled without the sound.
        if (gameObject.name != "TapToContinueBlocker" && gameObject.name != "Tutorial")
        {
            DIContainer.AudioManager.PlaySound(AudioID.nw_spinningicon, "InteractionButton");
        }

        // With no children, GetChild(0) would throw, so enabling stops here.
        if (this.transform.childCount == 0)
        {
            return;
        }

        Animation animation = transform.GetChild(0).GetComponent<Animation>();
        if (animation != null)
        {
            ActiveAnimationNGUI2 activeAnimation = transform.GetChild(0).GetComponent<ActiveAnimationNGUI2>();
            if (activeAnimation != null)
            {
                activeAnimation.enabled = false;
                animation.enabled = true;
                // Stop then Play restarts the clip from its beginning on each enable.
                animation.Stop();
                animation.Play();
            }
        }

    }
}
