/*
 * Listens for scale actions and stretches a sprite horizontally, leaving its other scale axes
 * unchanged.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;
using Boo.Lang;
using Utils = Boo.Lang.Runtime.RuntimeServices;

[Serializable]
public class PointsHolderActionsListener : ActionListener {
	UISprite pointHolder;
	float default_width;
	
	public PointsHolderActionsListener(UISprite sprite) {
		pointHolder = sprite;
		// Read once, so scale actions do not compound: an inner width of 40 with scale.x 0.5 gives
		// localScale.x 20.
		default_width = pointHolder.GetAtlasSprite().inner.width;
	}
	
	public override void Run(int actType, int actId, object obj) {
		if (actType == (int)ObjectActions.Action_Type.Scale) {
			Vector3 scale = ((Vector3)(obj));
			Vector3 new_scale = pointHolder.transform.localScale;
			new_scale.x = default_width * scale.x;
			pointHolder.transform.localScale = new_scale;
		}
		
	}
}
