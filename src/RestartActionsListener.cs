/*
 * Applies MoveOffset action output to a paper object as an offset from the local position captured
 * when the listener was built.
 */
using System;
using UnityEngine;

[Serializable]
public class RestartActionsListener : ActionListener
{
	private GameObject _paperObject;

	private Vector3 _moveOffSourcePos;

	public RestartActionsListener(GameObject paperObj)
	{
		_moveOffSourcePos = Vector3.zero;
		_paperObject = paperObj;
		_moveOffSourcePos = paperObj.transform.localPosition;
	}

	public override void Run(int actType, int actId, object obj)
	{
		if (actType == (int)ObjectActions.Action_Type.MoveOffset)
		{
			Vector3 offset = (Vector3)obj;
			// Each offset is added to the captured start position rather than the current one, so
			// updates replace each other instead of adding up.
			_paperObject.transform.localPosition = _moveOffSourcePos + offset;
		}
	}
}
