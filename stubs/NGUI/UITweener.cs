// Stand-in for NGUI's tweens: UITweener (the timing: duration, style, the finish message)
// and the two the game uses, TweenScale and TweenPosition. Linear, driven by Time.deltaTime.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, PingPong }

	public Style style = Style.Once;
	public float duration = 1f;

	/// <summary>When a Once tween ends, callWhenFinished is sent to eventReceiver with this tween.</summary>
	public GameObject eventReceiver;
	public string callWhenFinished;

	private float mFactor;
	private float mDirection = 1f;

	public virtual void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1000f;
		mFactor += mDirection * step;

		if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - (float)System.Math.Floor(mFactor));
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= (float)System.Math.Floor(mFactor);
				mDirection = -mDirection;
			}
		}

		if (style == Style.Once && mFactor >= 1f)
		{
			mFactor = 1f;
			Sample(mFactor, true);
			enabled = false;
			if (eventReceiver && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	/// <summary>Applies the tween at the given progress (clamped to 0..1).</summary>
	public void Sample(float factor, bool isFinished)
	{
		if (factor < 0f) factor = 0f;
		if (factor > 1f) factor = 1f;
		OnUpdate(factor, isFinished);
	}

	/// <summary>Back to the start: progress 0 and the start value applied.</summary>
	public void Reset()
	{
		mDirection = 1f;
		mFactor = 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}

/// <summary>Tweens the local scale from `from` to `to`.</summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}
}

/// <summary>Tweens the local position from `from` to `to`.</summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}
