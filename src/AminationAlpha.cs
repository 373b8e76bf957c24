/*
 * Fades a mesh material from opaque to transparent over the last third of another object's
 * animation clip. Start reads the clip length, sets the colour to opaque white and builds a
 * delayed action whose callback swaps in a fade action. Update advances whichever action is
 * current. For a 3 s clip the fade starts at 2 s and lasts 1 s.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class AminationAlpha : MonoBehaviour
{
	public GameObject ac_Obj;

	public GameObject am_obj;

	private AnimationClip ac;

	private Material am;

	private Actions alphaAction;

	private float animDuration;

	private float alphaDelay;

	private Color alhoaColor;

	public AminationAlpha()
	{
		alhoaColor = Color.white;
	}

	public virtual void Start()
	{
		ac = ac_Obj.animation.clip;
		MeshRenderer meshRenderer = (MeshRenderer)am_obj.GetComponent(typeof(MeshRenderer));
		// This is the shared material, so the colour changes reach every renderer that uses it.
		am = meshRenderer.sharedMaterial;
		alhoaColor = Color.white;
		am.SetColor("_Color", alhoaColor);
		animDuration = ac.length;
		alphaDelay = animDuration * 0.666666f;
		alphaAction = new ObjectActions.LuaAction(alphaDelay, new CallableAction(delegate
		{
			startAlphaAmin();
		}));
	}

	private void startAlphaAmin()
	{
		// This replaces the delay action in the same field, so Update switches to driving the
		// fade.
		alphaAction = new ObjectActions.LuaAlphaAction(animDuration - alphaDelay, iTween.EaseType.easeInQuad, (Action<float>)delegate(float alpha)
		{
			updateAlpha(alpha);
		});
	}

	private void updateAlpha(float alpha)
	{
		// An input of 0 leaves the material opaque and 1 makes it fully transparent.
		alhoaColor.a = 1f - alpha;
		am.SetColor("_Color", alhoaColor);
	}

	public virtual void Update()
	{
		if (!RuntimeServices.EqualityOperator(alphaAction, null) && !alphaAction.isDone())
		{
			alphaAction.update(Time.deltaTime);
		}
	}

	public virtual void Main()
	{
	}
}
