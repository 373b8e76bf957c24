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
			UnityEngine.Object.DestroyImmediate(gui.gameObject);
		}
	}

	public virtual void Update()
	{
		frames++;
		float num = Time.realtimeSinceStartup;
		// Frames are only reported once more than updateInterval seconds of real time have passed,
		// so the text changes about once a second, not every frame.
		if (!(num <= lastInterval + (double)updateInterval))
		{
			if (!gui)
			{
				// The display object is created lazily and hidden from the hierarchy and scene
				// saving; OnDisable destroys it so it never leaks.
				GameObject gameObject = new GameObject("FPS Display", typeof(GUIText));
				gameObject.hideFlags = HideFlags.HideAndDontSave;
				gameObject.transform.position = new Vector3(0f, 0f, 0f);
				gui = gameObject.guiText;
				gui.pixelOffset = new Vector2(5f, 100f);
			}
			float num2 = (float)((double)frames / (num - lastInterval));
			// Frame time in ms is derived from the rate: 50 frames over 1 s gives 50 FPS and 20.0
			// ms. The floor avoids division by zero.
			float num3 = 1000f / Mathf.Max(num2, 1E-05f);
			gui.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(num3.ToString("f1"), "ms "), num2.ToString("f2")), "FPS");
			frames = 0;
			lastInterval = num;
		}
	}

	public virtual void Main()
	{
	}
}
