using System;
using System.Collections.Generic;

/// <summary>
/// What the prebuild records of one panel: its element count, the elements not shown in the menu
/// (and skipped on resume), and per element the menu preview ("atlas resource path,sprite name"
/// or "noPreview") with the preview's z rotation.
/// </summary>
[Serializable]
public class PrebuildPanelData
{
	public int MaxElementCount;
	public List<int> DontShowIndices = new List<int>();
	public List<string> MenuPreviews = new List<string>();
	public List<float> PreviewRotationsZ = new List<float>();
}
