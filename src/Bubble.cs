/*
 * Shows a speech bubble sized around its label, with a tail pointing to a chosen side. ShowBubbl
 * hides all parts and starts AnimateBubble, which waits _bubbleDelay seconds unless SkipAnimation
 * is called. JustShowBubbl then redoes the layout, reveals the parts, and FinishedBubbling turns
 * true. FadeBubbleToDark dims the sprites, and the next show restores the colour captured in
 * Awake. Awake also reads a number from the object's name into Delay.
 */
using System.Collections;
using UnityEngine;

public class Bubble : MonoBehaviour
{
	private enum ConnectionVertical
	{ 
		None = -2, Bottom = -1, Mid = 0, Top = 1 
	}

	private enum ConnectionHorizontal
	{ 
		None = -2, Left = -1, Mid = 0, Right = 1 
	}
	
	[SerializeField] private UILabelNGUI2 _text;
	[SerializeField] private UISpriteNGUI2 _background;
	[SerializeField] private GameObject _tailOrigin;
	[SerializeField] private UISpriteNGUI2 _tail;
	[SerializeField] private GameObject m_tailObject;

	/// <summary>
	/// The anchors act as signs: Left or Bottom (-1) and Right or Top (1) move the tail to that
	/// edge, and Mid (0) keeps it on the centre line. None on either axis leaves the tail unplaced.
	/// </summary>
	[SerializeField] private ConnectionVertical _tailAnchorV = ConnectionVertical.None;
	[SerializeField] private ConnectionHorizontal _tailAnchorH = ConnectionHorizontal.None;
	[SerializeField] private float _tailOffsetV;
	[SerializeField] private float _tailOffsetH;
	[SerializeField] private float _bubbleDelay = 1f;
	[SerializeField] private int _cellSpacingPixel = 20;

	[SerializeField] private bool m_fadeBubble = true;

	/// <summary>
	/// True only after AnimateBubble has revealed the bubble; ShowBubbl clears it again.
	/// </summary>
	private bool m_finishedBubbling = false;

	private float m_delay;
	public float Delay
	{
		get { return m_delay; }
		set {m_delay = value;}
	}

	[SerializeField]
	private bool m_killBubbles = false;
	public bool KillBubbles
	{
		get { return m_killBubbles; }
	}

	private Color m_colorOrigin;

	private bool m_skipAnimation = false;

	[SerializeField]
	private GameObject m_tip;
	[SerializeField]
	private GameObject m_tiled;

	/// <summary>
	/// Shift Bubble above SequenceCamera
	/// </summary>
	public void Awake()
	{
		transform.localPosition += new Vector3(0, 0, -10);
		m_delay = ParseIndex();
		// Captured once before any fading, so RecolorBubble can undo FadeBubbleToDark.
		m_colorOrigin = _background.color;
		InitializeBubble();
	}

	public void ShowBubbl()
	{
		_background.enabled = false;
		_text.enabled = false;
		_tail.enabled = false;
		m_tiled.SetActive(false);
		m_tip.SetActive(false);
		m_finishedBubbling = false;
		m_skipAnimation = false;

		RecolorBubble();

		// A coroutine cannot start on an inactive object, so an inactive bubble stays hidden and
		// never reports finished.
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine(AnimateBubble());
		}
	}

	public void SkipAnimation()
	{
		m_skipAnimation = true;
	}

	private void InitializeBubble()
	{
		RecolorBubble();

		_background.enabled = false;
		_text.enabled = false;
		_tail.enabled = false;
		m_tailObject.SetActive(false);
		m_tiled.SetActive(false);

		// Set the Background's scale value in such a way that is appears to NOT seamlessly fades into the text's bounding box
		_background.transform.localScale =  (_text.relativeSize * _text.transform.localScale.y) + (Vector2.one * ((_text.transform.localScale.y / 2) + _cellSpacingPixel));
		// With relativeSize (4,1), text scale 20 and spacing 20, the background is (80,20) plus 30
		// per axis, giving (110,50). The tiled layer is 15 smaller on each axis, giving (95,35).
		Vector3 tileScale = _background.transform.localScale;
		tileScale.x -= 15;
		tileScale.y -= 15;
		m_tiled.transform.localScale = tileScale;

		// Move the Bubble's tail from said origin to the designated tail anchor
		if (_tailAnchorH != ConnectionHorizontal.None && _tailAnchorV != ConnectionVertical.None)
		{
			// Shorten the tail in order to fit it behind the background sprite
			float shortenedTailH = ((_tail.transform.localScale.x) + (_tail.transform.localScale.x * _tailOffsetH)) + 4;
			float shortenedTailV = _tail.transform.localScale.x + (_tail.transform.localScale.x * _tailOffsetV) + 4;

			// The int cast turns the anchor into its -1, 0 or 1 sign. Subtracting the shortened
			// tail size from the half size keeps the tail end inside the edge. A 10-wide tail with
			// no offset anchored Right on a 110-wide bubble lands at x = 55 - 14 = 41.
			float bubbleSideH = (int)_tailAnchorH * ((_background.transform.localScale.x / 2) - shortenedTailH);
			float bubbleSideV = (int)_tailAnchorV * ((_background.transform.localScale.y / 2) - shortenedTailV);

			Vector3 tailDestination = new Vector3(bubbleSideH, bubbleSideV, 0);
			Vector3 tailDirection = tailDestination - _tailOrigin.transform.localPosition;

			// Stretches the tail so its length equals the distance from the origin to that point,
			// keeping its width.
			_tail.transform.localScale = new Vector3(_tail.transform.localScale.x, tailDirection.magnitude, _tail.transform.localScale.z);

			m_tailObject.transform.localPosition = _tailOrigin.transform.localPosition;
			var angleDegrees = Vector3.Angle(tailDirection, transform.up);
			// Vector3.Angle is unsigned, so targets right of the origin get the negated angle to
			// turn the other way.
			if (tailDestination.x > _tailOrigin.transform.localPosition.x) { angleDegrees *= -1; }
			m_tailObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angleDegrees));
			// The origin only serves as a reference point. It keeps its localPosition, and tail
			// width is unchanged, so the later call from JustShowBubbl lays the tail out the same
			// way.
			_tailOrigin.SetActive(false);

			Vector3 tipPosition = m_tip.transform.position;
			tipPosition.z = _tail.transform.position.z - 1;
			m_tip.transform.position = tipPosition;
			m_tip.SetActive(false);
		}
	}

	private IEnumerator AnimateBubble()
	{
		_background.enabled = false;
		_text.enabled = false;
		_tail.enabled = false;
		m_tiled.SetActive(false);
		m_tailObject.SetActive(false);
				// Display the bubble once its delay timer triggers its activation
		float delayTimer = 0;
		// Counts frame time toward _bubbleDelay. SkipAnimation makes the bubble appear on the next
		// frame.
		while (delayTimer < _bubbleDelay)
		{
			if(m_skipAnimation)
			{
				break;
			}

			delayTimer += Time.deltaTime;

			yield return null;
		}

		JustShowBubbl();

		m_finishedBubbling = true;
	}

	public void JustShowBubbl()
	{
		// Redoes the layout and colour first, so text changed since Awake resizes the background
		// before it becomes visible.
		InitializeBubble();

		_background.enabled = true;
		m_tiled.SetActive(true);
		_text.enabled = true;
		_tail.enabled = true;
		m_tailObject.SetActive(true);
		_tail.GetComponent<UISpriteNGUI2>().fillAmount = 1;
		if(m_tip != null)
		{
			m_tip.SetActive(true);
		}
	}

	//----- Private functions -----

	// Parses the delay based on this object's name
	private int ParseIndex()
	{
		int delay = 0;
		// Reads the two characters after the first underscore, so a name such as Bubble_03 gives
		// 3. With no underscore, IndexOf returns -1, so the first two characters are read.
		int start = gameObject.name.IndexOf('_') + 1;

		// A name too short after the underscore, or without digits there, is logged and yields -1.
		try
		{
			string delaySubstring = gameObject.name.Substring(start, 2);
			delay = int.Parse(delaySubstring);
		}
		catch (System.ArgumentOutOfRangeException aOutOfRangeException)
		{
			Debug.Log("Out of range!");
			Debug.LogException(aOutOfRangeException);
			return -1;
		}
		catch (System.ArgumentNullException aNullException)
		{
			Debug.Log("Argument null!");
			Debug.LogException(aNullException);
			return -1;
		}
		catch (System.FormatException aFormatException)
		{
			Debug.Log("Format!");
			Debug.LogException(aFormatException);
			return -1;
		}
		catch (System.OverflowException aOverflowException)
		{
			Debug.Log("Overflow!");
			Debug.LogException(aOverflowException);
			return -1;
		}

		return delay;
	}

	public bool FinishedBubbling()
	{
		return m_finishedBubbling;
	}

	public void FadeBubbleToDark()
	{
		if(gameObject.activeInHierarchy && m_fadeBubble)
		{
			StartCoroutine(StartFading());
		}
	}

	IEnumerator StartFading()
	{
		// Runs from 1 down to exactly 0.3, scaling RGB so the sprites dim to 30% over 0.7 s. After
		// 0.35 s, white becomes (0.65, 0.65, 0.65).
		float timer = 1;
		while (timer != 0.3f)
		{
			timer -= Time.deltaTime;
			//ensure this float does not go below 0.3
			if (timer < 0.3f)
			{
				timer = 0.3f;
			}

			Color tempColor = new Color(m_colorOrigin.r, m_colorOrigin.g, m_colorOrigin.b);
			tempColor *= timer;

			// Multiplying a Color also scales alpha, so alpha is reset to keep the sprites opaque.
			tempColor.a = 1;

			_background.color = tempColor;
			_tail.color = tempColor;
			m_tip.GetComponent<UISpriteNGUI2>().color = tempColor;
			m_tiled.GetComponent<UISpriteNGUI2>().color = tempColor;

			yield return null;
		}
	}

	void RecolorBubble()
	{
		// With fading off, the colours are never changed, so there is nothing to restore.
		if(!m_fadeBubble)
		{
			return;
		}

		_background.color = m_colorOrigin;
		_tail.color = m_colorOrigin;
		m_tip.GetComponent<UISpriteNGUI2>().color = m_colorOrigin;
		m_tiled.GetComponent<UISpriteNGUI2>().color = m_colorOrigin;
	}
}
