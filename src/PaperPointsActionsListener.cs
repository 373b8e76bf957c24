/*
 * Applies scale actions to a paper root object by copying the received vector directly onto its
 * local scale, without multiplying by any base size.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;
using Boo.Lang;
using Utils = Boo.Lang.Runtime.RuntimeServices;

[Serializable]
public class PaperPointsActionsListener : ActionListener {
	GameObject _paperRoot;
	
	public PaperPointsActionsListener(GameObject paperRoot) {
		_paperRoot = paperRoot;
	}
	
	public override void Run(int actType, int actId, object obj) {
		// Only scale actions are handled; other actTypes are ignored.
		if (actType == (int)ObjectActions.Action_Type.Scale) {
			// obj must box a Vector3, otherwise this unboxing throws.
			Vector3 scale = ((Vector3)(obj));
			_paperRoot.transform.localScale = scale;
		}
		
	}
}
