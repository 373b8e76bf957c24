/*
 * Shows frame rate and frame time, in the editor too. It counts frames and, once per second,
 * writes milliseconds and FPS to a GUIText that it creates on first use.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class ShowFps : MonoBehaviour
{
	private GUIText gui;

	private float updateInterval;

	private double lastInterval;

	private int frames;

	public ShowFps()
	{
		updateInterval = 1f;
	}

	public virtual void Start()
	{
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}

	public virtual void OnDisable()
	{
		if (gui)
		{
			// The display object is hidden and never saved, so it is destroyed here by hand.
			UnityEngine.Object.DestroyImmediate(gui.gameObject);
		}
	}

	public virtual void Update()
	{
		frames++;
		float now = Time.realtimeSinceStartup;
		if (!(now <= lastInterval + updateInterval))
		{
			if (!gui)
			{
				GameObject displayObject = new GameObject("FPS Display", typeof(GUIText));
				displayObject.hideFlags = HideFlags.HideAndDontSave;
				displayObject.transform.position = new Vector3(0f, 0f, 0f);
				gui = displayObject.guiText;
				gui.pixelOffset = new Vector2(5f, 100f);
			}
			// For example, 60 frames over 1.2 s give 50 FPS and 20.0 ms.
			float fps = (float)(frames / (now - lastInterval));
			// The floor on the divisor keeps the division finite.
			float frameMs = 1000f / Mathf.Max(fps, 1E-05f);
			gui.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(frameMs.ToString("f1"), "ms "), fps.ToString("f2")), "FPS");
			frames = 0;
			lastInterval = now;
		}
	}

	public virtual void Main()
	{
	}
}
