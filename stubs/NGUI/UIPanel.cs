// Stand-in for NGUI's UIPanel: the parent of widgets that clips them to a rectangle. Nothing is
// drawn, so only the clip rectangle is kept.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] private Vector4 mClipRange;

	/// <summary>Clip rectangle: x, y = centre; z, w = width and height.</summary>
	public Vector4 clipRange
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}
}
