/*
 * Stores which chapter index a thumbnail stands for.
 */
using UnityEngine;

public class ChapterThumb : MonoBehaviour {

	public int TargetChapter;
}
