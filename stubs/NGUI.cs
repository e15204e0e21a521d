// Stand-in for NGUI, the UI kit the scripts are written against: widgets, labels, inputs, tables, scroll
// views, buttons, popup lists, tweens and SpinWithMouse. Nothing is drawn; what a click, a hover or a
// finished tween triggers is wired by the host, as NGUI's inspector would.
using System;
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget { }
public class UITexture : UIWidget { }
public class UI2DSprite : UIWidget { }

public class UIInput : MonoBehaviour
{
	public string value = string.Empty;
}

/// <summary>Lays its active children out in one column, in their order.</summary>
public class UITable : MonoBehaviour
{
	public float rowHeight = 24;

	public void Reposition()
	{
		float y = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(0, y, 0);
			y -= rowHeight;
		}
	}
}

/// <summary>Scrolls back to the start of its content.</summary>
public class UIScrollView : MonoBehaviour
{
	public void ResetPosition() { transform.localPosition = Vector3.zero; }
}

/// <summary>A click on the button calls what is wired to it.</summary>
public class UIButton : MonoBehaviour
{
	public Action onClick;
	void OnClick() { if (onClick != null) onClick(); }
}

/// <summary>The pointer moving onto or off the object calls what is wired to it.</summary>
public class UIEventTrigger : MonoBehaviour
{
	public Action onHoverOver, onHoverOut;
	void OnHover(bool isOver)
	{
		Action a = isOver ? onHoverOver : onHoverOut;
		if (a != null) a();
	}
}

/// <summary>Choosing a value calls what is wired to its change.</summary>
public class UIPopupList : MonoBehaviour
{
	string fValue = string.Empty;
	public Action onChange;
	public string value
	{
		get { return fValue; }
		set
		{
			if (value == fValue) return;
			fValue = value;
			if (onChange != null) onChange();
		}
	}
}

public class SpinWithMouse : MonoBehaviour
{
	public float speed = 1f;
}

/// <summary>Runs from its start to its end (forward) or back over duration seconds, then calls onFinished.</summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 0.3f;
	public Action onFinished;
	float factor;

	public AnimationOrTween.Direction direction { get; private set; } = AnimationOrTween.Direction.Forward;

	public void Play(bool forward)
	{
		direction = forward ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse;
		enabled = true;
	}

	void Update()
	{
		bool forward = direction == AnimationOrTween.Direction.Forward;
		factor = Mathf.Clamp(factor + (forward ? 1 : -1) * Time.deltaTime / duration, 0, 1);
		Sample(factor);
		if (factor != (forward ? 1 : 0)) return;
		enabled = false;
		if (onFinished != null) onFinished();
	}

	protected abstract void Sample(float f);
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void Sample(float f) { transform.localPosition = from + (to - from) * f; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void Sample(float f) { transform.localScale = from + (to - from) * f; }
}

public class TweenAlpha : UITweener
{
	public float from = 1, to = 1;
	protected override void Sample(float f) { GetComponent<UIWidget>().alpha = Mathf.Lerp(from, to, f); }
}
