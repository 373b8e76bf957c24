// Stand-in for NGUI's widgets (UIWidget, UISprite, UISlicedSprite, UILabel) and the font and atlas
// sprite data they read. Nothing is drawn: a widget keeps its colour, a sprite its name and size,
// a label its text, and sizes are worked out from those.
using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>Base of every NGUI widget: a tinted quad under a panel.</summary>
public class UIWidget : MonoBehaviour
{
	[SerializeField] private Color mColor = Color.white;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public Transform cachedTransform { get { return transform; } }

	/// <summary>Sets the local scale to the widget's natural size, when it has one.</summary>
	public virtual void MakePixelPerfect() { }
}

/// <summary>NGUI's atlas; only its sprite entries are modelled.</summary>
public class UIAtlas
{
	[Serializable]
	public class Sprite
	{
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
	}
}

/// <summary>
/// A sprite from an atlas. There is no atlas here, so the sprite's pixel rects live on the
/// component: outer is its full size, inner its centre (the stretchable part of a sliced
/// sprite); a zero-sized rect means unknown.
/// </summary>
public class UISprite : UIWidget
{
	[SerializeField] private string mSpriteName = "";
	public Rect outer;
	public Rect inner;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}

	/// <summary>The atlas entry of the current sprite; unknown sizes fall back to outer, then 1x1.</summary>
	public UIAtlas.Sprite GetAtlasSprite()
	{
		UIAtlas.Sprite sp = new UIAtlas.Sprite();
		if (HasSize(outer)) sp.outer = outer;
		sp.inner = HasSize(inner) ? inner : sp.outer;
		return sp;
	}

	public override void MakePixelPerfect()
	{
		if (!HasSize(outer)) return;
		transform.localScale = new Vector3(outer.width, outer.height, 1f);
	}

	private static bool HasSize(Rect r)
	{
		return r.width > 0f && r.height > 0f;
	}
}

/// <summary>A nine-sliced sprite: stretched by its scale, so pixel-perfect only rounds the scale.</summary>
public class UISlicedSprite : UISprite
{
	public override void MakePixelPerfect()
	{
		Vector3 s = transform.localScale;
		s.x = Math.Max(1f, (float)Math.Round(s.x));
		s.y = Math.Max(1f, (float)Math.Round(s.y));
		transform.localScale = s;
	}
}

/// <summary>
/// NGUI's bitmap font, reduced to its metrics: size (the line height in pixels, 0 when unknown),
/// pixelSize (the scale of one font pixel) and charWidth (a glyph's advance as a fraction of the
/// font size).
/// </summary>
[Serializable]
public class UIFont
{
	public float pixelSize = 1f;
	public int size;
	public float charWidth = 0.5f;
}

/// <summary>A text widget. Its size is measured in font-size units, as NGUI's relativeSize is.</summary>
public class UILabel : UIWidget
{
	private static readonly UIFont defaultFont = new UIFont();
	private static readonly Regex encoding = new Regex(@"\[[0-9a-fA-F]{6}\]|\[-\]");

	[SerializeField] private string mText = "";
	[SerializeField] private UIFont mFont;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	/// <summary>The font the prefab set, or a default one.</summary>
	public UIFont font
	{
		get { return mFont ?? defaultFont; }
		set { mFont = value; }
	}

	/// <summary>
	/// Printed size relative to the font size: x = the longest line's visible characters (colour
	/// codes such as [ff0000] and [-] are not printed) times the font's charWidth; y = the lines.
	/// </summary>
	public Vector2 relativeSize
	{
		get
		{
			string[] lines = encoding.Replace(mText, "").Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = Math.Max(longest, line.Length);
			return new Vector2(longest * font.charWidth, lines.Length);
		}
	}

	public override void MakePixelPerfect()
	{
		if (font.size <= 0) return;
		float s = font.size * font.pixelSize;
		transform.localScale = new Vector3(s, s, 1f);
	}
}
