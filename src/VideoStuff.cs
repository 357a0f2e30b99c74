/*
 * Plays one of the configured video files full screen, chosen by index, through a coroutine that
 * hands the file name to Handheld.PlayFullScreenMovie.
 */
using UnityEngine;
using System.Collections;

public class VideoStuff : MonoBehaviour {

    public string[] VideoFiles;

    bool VideoFinished;

	public void PlayVideo(int index){
        // The index must be within VideoFiles, or this throws an IndexOutOfRangeException.
        StartCoroutine(PlayMovieCoroutine(VideoFiles[index]));
    }

    protected IEnumerator PlayMovieCoroutine(string filename)
    {
        Debug.Log ("Play Video: "+filename);
        // Handheld.PlayFullScreenMovie always pauses - no option for letting it play in-place
        Handheld.PlayFullScreenMovie(filename, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
        VideoFinished = true;
        yield return null;
    }
}
