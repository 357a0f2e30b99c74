/*
 * Stands in for NGUI 3: widgets (UIWidget, UILabel, UISprite), atlas and font handles, UIPanel,
 * UISlider, the button colouring (UIButtonColor, UIButton), UIEventTrigger and the static
 * Localization.language. Written from the game's callers; nothing is drawn - the state (colour,
 * alpha, text, value) is kept in fields where the game and the tests read it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] Color m_Color = Color.white;

	/// <summary>Size in pixels (UITable lays children out by it).</summary>
	public int width = 100;
	public int height = 100;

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
}

public class UILabel : UIWidget
{
	[SerializeField] string m_Text = string.Empty;
	[SerializeField] int m_FontSize = 16;

	public string text
	{
		get { return m_Text; }
		set { m_Text = (value != null) ? value : string.Empty; }
	}

	public int fontSize
	{
		get { return m_FontSize; }
		set { m_FontSize = value; }
	}
}

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas m_Atlas;
	[SerializeField] string m_SpriteName;

	public UIAtlas atlas
	{
		get { return m_Atlas; }
		set { m_Atlas = value; }
	}

	public string spriteName
	{
		get { return m_SpriteName; }
		set { m_SpriteName = value; }
	}
}

/// <summary>A sprite atlas handle (loaded as a resource by the game).</summary>
public class UIAtlas : MonoBehaviour
{
}

/// <summary>A font handle.</summary>
public class UIFont : MonoBehaviour
{
}

/// <summary>Panel alpha (multiplies its widgets' final alpha) and the clip offset scrolling moves.</summary>
public class UIPanel : MonoBehaviour
{
	[SerializeField] float m_Alpha = 1f;
	[SerializeField] Vector2 m_ClipOffset;

	public float alpha
	{
		get { return m_Alpha; }
		set { m_Alpha = Mathf.Clamp01(value); }
	}

	public Vector2 clipOffset
	{
		get { return m_ClipOffset; }
		set { m_ClipOffset = value; }
	}
}

/// <summary>A slider whose value always stays within 0..1.</summary>
public class UISlider : MonoBehaviour
{
	[SerializeField] float m_Value = 1f;

	public float value
	{
		get { return m_Value; }
		set { m_Value = Mathf.Clamp01(value); }
	}
}

/// <summary>
/// Paints the widget of tweenTarget (its own object when unset) in the colour of the button's
/// state: defaultColor or pressed. OnPress changes the state; hover is only kept (nothing sends
/// OnHover here).
/// </summary>
public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Pressed }

	public GameObject tweenTarget;
	public Color hover = new Color(0.88f, 0.78f, 0.59f, 1f);
	public Color pressed = new Color(0.72f, 0.64f, 0.48f, 1f);

	[SerializeField] Color m_DefaultColor = Color.white;
	[SerializeField] bool m_DefaultSet = false;
	[SerializeField] State m_State = State.Normal;

	/// <summary>The normal colour; unless set, the target widget's colour when first needed.</summary>
	public Color defaultColor
	{
		get
		{
			CaptureDefault();
			return m_DefaultColor;
		}
		set
		{
			m_DefaultColor = value;
			m_DefaultSet = true;
			if (m_State == State.Normal) Paint(value);
		}
	}

	void CaptureDefault()
	{
		if (m_DefaultSet) return;
		m_DefaultSet = true;

		GameObject go = (tweenTarget != null) ? tweenTarget : gameObject;
		UIWidget w = go.GetComponentInChildren<UIWidget>();
		if (w != null)
		{
			m_DefaultColor = w.color;
		}
		else
		{
			UIWidgetNGUI2 w2 = go.GetComponentInChildren<UIWidgetNGUI2>();
			if (w2 != null) m_DefaultColor = w2.color;
		}
	}

	/// <summary>Switches the state and paints its colour (always at once here).</summary>
	public void SetState(State state, bool instant)
	{
		CaptureDefault();
		m_State = state;

		Color c = m_DefaultColor;
		if (state == State.Pressed) c = pressed;
		Paint(c);
	}

	void Paint(Color c)
	{
		GameObject go = (tweenTarget != null) ? tweenTarget : gameObject;
		UIWidget w = go.GetComponentInChildren<UIWidget>();
		if (w != null)
		{
			w.color = c;
			return;
		}
		UIWidgetNGUI2 w2 = go.GetComponentInChildren<UIWidgetNGUI2>();
		if (w2 != null) w2.color = c;
	}

	void OnPress(bool isPressed)
	{
		if (enabled) SetState(isPressed ? State.Pressed : State.Normal, false);
	}
}

/// <summary>A coloured button that runs onClick when clicked.</summary>
public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (enabled) EventDelegate.Execute(onClick);
	}
}

/// <summary>Runs onPress on OnPress(true), onRelease on OnPress(false) and onClick on OnClick.</summary>
public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnPress(bool pressed)
	{
		if (enabled) EventDelegate.Execute(pressed ? onPress : onRelease);
	}

	void OnClick()
	{
		if (enabled) EventDelegate.Execute(onClick);
	}
}

/// <summary>The current language name ("English", "German", ...), kept for the game's lookups.</summary>
public static class Localization
{
	static string s_Language = "English";

	public static string language
	{
		get { return s_Language; }
		set { s_Language = value; }
	}
}
