/// <summary>
/// Sliced sprite whose type property always reports the Tiled sprite type.
/// </summary>
[UnityEngine.ExecuteInEditMode]
public class UITiledSpriteNGUI2 : UISlicedSpriteNGUI2
{
	override public UISpriteNGUI2.Type type { get { return UISpriteNGUI2.Type.Tiled; } }
}
