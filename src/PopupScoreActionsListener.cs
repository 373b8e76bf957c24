/*
 * Drives a popup score label from animation actions: scale relative to a configured default size,
 * offset or absolute moves, alpha fades, and disabling on destroy; other action types are ignored.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;
using Boo.Lang;
using Utils = Boo.Lang.Runtime.RuntimeServices;

[Serializable]
public class PopupScoreActionsListener : ActionListener {
	UILabel popupScoreLabel;
	/// <summary>
	/// -1 means no offset action has been seen yet.
	/// </summary>
	int _lastMoveOffId;
	Vector3 _moveOffSourcePos;
	
	public PopupScoreActionsListener(UILabel label) {
		_lastMoveOffId = -1;
		_moveOffSourcePos = Vector3.zero;
		popupScoreLabel = label;
		_moveOffSourcePos = popupScoreLabel.transform.localPosition;
	}
	
	public override void Run(int actType, int actId, object obj) {
		if (actType == (int)ObjectActions.Action_Type.Scale) {
			Vector3 scale = ((Vector3)(obj));
			scale.x = scale.x * UIWndConfigs.Popup_Score_Default_Size;
			scale.y = scale.y * UIWndConfigs.Popup_Score_Default_Size;
			popupScoreLabel.gameObject.transform.localScale = scale;
		} else if (actType == (int)ObjectActions.Action_Type.MoveOffset) {
			// A new action id re-reads the label's current position as the start; frames of the
			// same id add their offset to that saved start, so a start of (0,10,0) and an offset
			// of (0,5,0) give (0,15,0).
			if (_lastMoveOffId != actId) {
				_moveOffSourcePos = popupScoreLabel.transform.localPosition;
				_lastMoveOffId = actId;
			}
			
			Vector3 offset = ((Vector3)(obj));
			popupScoreLabel.gameObject.transform.localPosition = _moveOffSourcePos + offset;
		} else if (actType == (int)ObjectActions.Action_Type.Alpha) {
			UIWidget widget = popupScoreLabel;
			float alpha = Utils.UnboxSingle(obj);
			Color color = widget.color;
			color.a = alpha;
			widget.color = color;
		} else if (actType == (int)ObjectActions.Action_Type.Move) {
			Vector3 pos = ((Vector3)(obj));
			popupScoreLabel.gameObject.transform.localPosition = pos;
		} else if (actType == (int)ObjectActions.Action_Type.Destroy) {
			popupScoreLabel.enabled = false;
		}
		
	}
}
