// Stand-in for NGUI's UIDraggableCamera: a camera the player scrolls by dragging (the store's
// list). No dragging happens here; it remembers where the camera started so ResetScroll can put
// it back.
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	private bool mHasStart;
	private Vector3 mStartPos;

	public virtual void Awake()
	{
		RecordStart();
	}

	/// <summary>Moves the camera back to its starting position.</summary>
	public void ResetScroll()
	{
		RecordStart();
		transform.localPosition = mStartPos;
	}

	private void RecordStart()
	{
		if (mHasStart) return;
		mHasStart = true;
		mStartPos = transform.localPosition;
	}
}
