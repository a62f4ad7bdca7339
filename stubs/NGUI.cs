// Stand-in for the NGUI UI asset, which can't be had here: components that only hold what the
// scripts set on them. They draw nothing and animate nothing.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public UIAtlas replacement;
}

public class UISprite : MonoBehaviour
{
	public string spriteName;

	public void MakePixelPerfect()
	{
	}
}

public class UIGrid : MonoBehaviour
{
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
}

public class UIScrollBar : MonoBehaviour
{
	public float scrollValue;
}

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond;

	public void Reset()
	{
	}
}

public class UITweener : MonoBehaviour
{
	public float delay;
	public bool forward = true;

	public void Play(bool _forward)
	{
		enabled = true;
		forward = _forward;
	}

	public void Reset()
	{
	}
}

public class TweenScale : UITweener
{
}

public class TweenAlpha : UITweener
{
}

public class TweenPosition : UITweener
{
}

public class UILabel : MonoBehaviour
{
	public string text;
}
