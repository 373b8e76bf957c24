using System;

public class Anim
{
	private int m_count;
	private float m_duration;
	public float m_elapsed;
	public v3f[] m_frames;
	public bool m_simulate;
	public Anim()
	{
		this.m_frames = null;
		this.m_count = 0;
		this.m_duration = 0.0f;
		this.m_elapsed = 0.0f;
	}
	public Anim(v3f[] paramArrayOfv3f, int paramInt, float paramFloat)
	{
		this.m_frames = paramArrayOfv3f;
		this.m_count = paramInt;
		this.m_duration = paramFloat;
		this.m_elapsed = 0.0f;
	}
	public v3f get(float paramFloat)
	{
		// Elapsed time accumulates on every call, so each call advances the animation by the delta
		// passed in rather than seeking to an absolute time.
		this.m_elapsed = paramFloat + this.m_elapsed;
		if (this.m_simulate)
			return this.simulate();
		float f1 = Math.Min(this.m_elapsed / this.m_duration, 1.0f);
		// Segment index is clamped to count-2 so the end of the animation (f1 = 1) still uses the
		// last pair of frames instead of indexing past the array; needs at least two frames.
		int i = Math.Min((int)(f1 * (this.m_count - 1)), this.m_count - 2);
		int j = i + 1;
		float f2 = i / (this.m_count - 1.0f);
		float f3 = j / (this.m_count - 1.0f);
		// Local blend within the segment; with 5 frames and f1 = 0.6, i = 2, f2 = 0.5, f3 = 0.75,
		// so f4 = 0.4.
		float f4 = (f1 - f2) / (f3 - f2);
		bool outOfRange = true;
		if ((f4 >= 0.0f) && (f4 <= 1.0f))
			outOfRange = false;
		Util.ASSERT(!outOfRange);
		v3f localv3f1 = this.m_frames[j].minus(this.m_frames[i]);
		v3f localv3f2 = localv3f1.times(f4);
		return this.m_frames[i].plus(localv3f2);
	}
	public bool isDone()
	{
		if (this.m_elapsed >= this.m_duration)
			return true;
		return false;
	}
	public float progress()
	{
		if (this.isDone())
			return 1.0f;
		if (this.m_duration > 0.0f)
			return this.m_elapsed / this.m_duration;
		return 0.0f;
	}
	/// <summary>
	/// Only frames 0 and 1 are used here, eased from the first to the second by overall progress.
	/// </summary>
	public v3f simulate()
	{
		float t1 = this.progress();
		float oldx = iTween.easeOutQuad(this.m_frames[0].x, this.m_frames[1].x, t1);
		float oldy = iTween.easeOutQuad(this.m_frames[0].y, this.m_frames[1].y, t1);
		float oldz = iTween.easeOutQuad(this.m_frames[0].z, this.m_frames[1].z, t1);
		return new v3f(oldx,oldy,oldz);
	}
}
