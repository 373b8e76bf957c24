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
	public Anim(v3f[] frames, int count, float duration)
	{
		this.m_frames = frames;
		this.m_count = count;
		this.m_duration = duration;
		this.m_elapsed = 0.0f;
	}
	public v3f get(float delta)
	{
		// Elapsed time accumulates on every call, so each call advances the animation by the delta
		// passed in rather than seeking to an absolute time.
		this.m_elapsed = delta + this.m_elapsed;
		if (this.m_simulate)
			return this.simulate();
		float overall = Math.Min(this.m_elapsed / this.m_duration, 1.0f);
		// Segment index is clamped to count-2 so the end of the animation (overall = 1) still uses
		// the last pair of frames instead of indexing past the array; needs at least two frames.
		int from = Math.Min((int)(overall * (this.m_count - 1)), this.m_count - 2);
		int to = from + 1;
		float fromTime = from / (this.m_count - 1.0f);
		float toTime = to / (this.m_count - 1.0f);
		// Local blend within the segment; with 5 frames and overall = 0.6, from = 2,
		// fromTime = 0.5, toTime = 0.75, so blend = 0.4.
		float blend = (overall - fromTime) / (toTime - fromTime);
		bool outOfRange = true;
		if ((blend >= 0.0f) && (blend <= 1.0f))
			outOfRange = false;
		Util.ASSERT(!outOfRange);
		v3f segment = this.m_frames[to].minus(this.m_frames[from]);
		v3f offset = segment.times(blend);
		return this.m_frames[from].plus(offset);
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
		float fraction = this.progress();
		float x = iTween.easeOutQuad(this.m_frames[0].x, this.m_frames[1].x, fraction);
		float y = iTween.easeOutQuad(this.m_frames[0].y, this.m_frames[1].y, fraction);
		float z = iTween.easeOutQuad(this.m_frames[0].z, this.m_frames[1].z, fraction);
		return new v3f(x,y,z);
	}
}
