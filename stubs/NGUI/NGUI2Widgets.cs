/*
 * Stands in for NGUI 2 (types renamed with the suffix NGUI2): widgets (UIWidgetNGUI2,
 * UISpriteNGUI2, UISlicedSpriteNGUI2, UILabelNGUI2), font and atlas (UIFontNGUI2, UIAtlasNGUI2),
 * UIPopupListNGUI2 and the button animation pair (UIButtonPlayAnimationNGUI2,
 * ActiveAnimationNGUI2). Written from the game's callers; nothing is drawn - colour, alpha, text,
 * sprite and fill are kept in fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetNGUI2 : MonoBehaviour
{
	public enum Pivot { Left = 3, Center = 4, Right = 5 }

	[SerializeField] Color m_Color = Color.white;
	[SerializeField] Pivot m_Pivot = Pivot.Center;

	public Color color
	{
		get { return m_Color; }
		set { m_Color = value; }
	}

	public float alpha
	{
		get { return m_Color.a; }
		set
		{
			Color c = m_Color;
			c.a = value;
			m_Color = c;
		}
	}

	public Pivot pivot
	{
		get { return m_Pivot; }
		set { m_Pivot = value; }
	}

	public virtual Material material
	{
		get { return null; }
	}

	/// <summary>Size in units of the widget's scale (one unit for a plain widget).</summary>
	public virtual Vector2 relativeSize
	{
		get { return Vector2.one; }
	}

	/// <summary>Rounds position and scale to whole pixels.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Round(p.x), Round(p.y), p.z);
		Vector3 s = transform.localScale;
		transform.localScale = new Vector3(Round(s.x), Round(s.y), s.z);
	}

	protected static float Round(float v)
	{
		return (float)Math.Round(v);
	}
}

public class UISpriteNGUI2 : UIWidgetNGUI2
{
	public enum Type { Simple, Sliced, Tiled }

	[SerializeField] UIAtlasNGUI2 m_Atlas;
	[SerializeField] string m_SpriteName;
	[SerializeField] float m_FillAmount = 1f;

	public virtual Type type
	{
		get { return Type.Simple; }
	}

	public UIAtlasNGUI2 atlas
	{
		get { return m_Atlas; }
		set { m_Atlas = value; }
	}

	public string spriteName
	{
		get { return m_SpriteName; }
		set { m_SpriteName = value; }
	}

	/// <summary>Visible part of a filled sprite, 0..1.</summary>
	public float fillAmount
	{
		get { return m_FillAmount; }
		set { m_FillAmount = Mathf.Clamp01(value); }
	}

	/// <summary>The atlas material (the sprite's own one without an atlas).</summary>
	public override Material material
	{
		get { return (m_Atlas != null) ? m_Atlas.spriteMaterial : base.material; }
	}

	/// <summary>A simple sprite takes the pixel size of its atlas sprite as its scale.</summary>
	public override void MakePixelPerfect()
	{
		UIAtlasNGUI2.Sprite sp = (m_Atlas != null) ? m_Atlas.GetSprite(m_SpriteName) : null;
		if (sp != null && type == Type.Simple && sp.width > 0 && sp.height > 0)
		{
			transform.localScale = new Vector3(sp.width, sp.height, transform.localScale.z);
		}
		base.MakePixelPerfect();
	}
}

public class UISlicedSpriteNGUI2 : UISpriteNGUI2
{
	public override Type type
	{
		get { return Type.Sliced; }
	}
}

/// <summary>
/// A text label. relativeSize is the text's size in units of the font size (the label's y scale):
/// half a unit per character of the longest line by one unit per line, lines wrapped at lineWidth
/// pixels when lineWidth is above 0.
/// </summary>
public class UILabelNGUI2 : UIWidgetNGUI2
{
	const float kCharWidth = 0.5f;

	[SerializeField] string m_Text = string.Empty;
	[SerializeField] int m_LineWidth = 0;
	[SerializeField] UIFontNGUI2 m_Font;

	public string text
	{
		get { return m_Text; }
		set { m_Text = (value != null) ? value : string.Empty; }
	}

	public int lineWidth
	{
		get { return m_LineWidth; }
		set { m_LineWidth = value; }
	}

	public UIFontNGUI2 font
	{
		get { return m_Font; }
		set { m_Font = value; }
	}

	public override Vector2 relativeSize
	{
		get
		{
			if (string.IsNullOrEmpty(m_Text)) return Vector2.zero;

			int maxChars = int.MaxValue;
			float scale = Mathf.Abs(transform.localScale.x);
			if (m_LineWidth > 0 && scale > 0f) maxChars = Math.Max(1, (int)(m_LineWidth / (kCharWidth * scale)));

			List<string> lines = new List<string>();
			foreach (string line in m_Text.Split('\n')) Wrap(line, maxChars, lines);

			int longest = 0;
			foreach (string line in lines) longest = Math.Max(longest, line.Length);
			return new Vector2(longest * kCharWidth, lines.Count);
		}
	}

	/// <summary>The lines the text breaks into (at words, when lineWidth is set).</summary>
	static void Wrap(string line, int maxChars, List<string> lines)
	{
		if (line.Length <= maxChars)
		{
			lines.Add(line);
			return;
		}
		string current = string.Empty;
		foreach (string word in line.Split(' '))
		{
			if (current.Length > 0 && current.Length + 1 + word.Length > maxChars)
			{
				lines.Add(current);
				current = word;
			}
			else
			{
				current = (current.Length > 0) ? current + " " + word : word;
			}
		}
		lines.Add(current);
	}
}

/// <summary>A font; a reference font forwards to its replacement.</summary>
public class UIFontNGUI2 : MonoBehaviour
{
	[SerializeField] UIFontNGUI2 m_Replacement;

	public UIFontNGUI2 replacement
	{
		get { return m_Replacement; }
		set { m_Replacement = (value != this) ? value : null; }
	}
}

/// <summary>A sprite atlas: its material and the pixel sizes of its sprites.</summary>
public class UIAtlasNGUI2 : MonoBehaviour
{
	[Serializable]
	public class Sprite
	{
		public string name;
		public int width;
		public int height;
	}

	[SerializeField] Material m_Material;
	public List<Sprite> spriteList = new List<Sprite>();

	public Material spriteMaterial
	{
		get { return m_Material; }
		set { m_Material = value; }
	}

	public Sprite GetSprite(string name)
	{
		foreach (Sprite sp in spriteList)
		{
			if (sp != null && sp.name == name) return sp;
		}
		return null;
	}
}

/// <summary>
/// A popup list. Setting selection to a different value sends functionName(selection) to
/// eventReceiver (its own object when unset).
/// </summary>
public class UIPopupListNGUI2 : MonoBehaviour
{
	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";

	[SerializeField] string m_Selection;

	public string selection
	{
		get { return m_Selection; }
		set
		{
			if (m_Selection == value) return;
			m_Selection = value;

			GameObject receiver = (eventReceiver != null) ? eventReceiver : gameObject;
			if (!string.IsNullOrEmpty(functionName)) receiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>
/// A button's animation player. The game only switches it on and off; nothing is played here.
/// </summary>
public class UIButtonPlayAnimationNGUI2 : MonoBehaviour
{
}

/// <summary>The watcher of an animation a button started. The game only switches it off.</summary>
public class ActiveAnimationNGUI2 : MonoBehaviour
{
}
