// Stand-in for NGUI's buttons: UIButton (the button's state and the widget it tints) and
// UIButtonMessage (forwards NGUI's OnClick to a handler method by name).
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>The object whose widget shows the button's state; none means its own.</summary>
	public GameObject tweenTarget;

	/// <summary>The colour the target shows when not hovered or pressed.</summary>
	public Color defaultColor = Color.white;

	[SerializeField] private bool mIsEnabled = true;

	/// <summary>
	/// Whether the button takes input. In NGUI a disabled button's collider is off, so no click
	/// reaches it; the collider, when there is one, follows this flag.
	/// </summary>
	public bool isEnabled
	{
		get { return mIsEnabled; }
		set
		{
			mIsEnabled = value;
			Collider col = collider;
			if (col) col.enabled = value;
		}
	}
}

public class UIButtonMessage : MonoBehaviour
{
	/// <summary>The object that gets the message; none means this button's own object.</summary>
	public GameObject target;
	public string functionName;

	/// <summary>
	/// NGUI's click: sends functionName to the target, passing this button's GameObject. A click
	/// that NGUI would not deliver (this component disabled, the object inactive, its UIButton
	/// disabled or its collider off) does nothing.
	/// </summary>
	public void OnClick()
	{
		if (!enabled || !gameObject.active || string.IsNullOrEmpty(functionName)) return;
		UIButton button = (UIButton)GetComponent(typeof(UIButton));
		if (button && !button.isEnabled) return;
		Collider col = collider;
		if (col && !col.enabled) return;

		GameObject receiver = target ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
