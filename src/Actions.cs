/// <summary>
/// Abstract base for time-driven actions that update, report completion, apply effects and results,
/// and reset. Each instance takes the next sequential id from a shared static counter, starting at
/// 0.
/// </summary>
public abstract class Actions
{
	private static int g_id = 0;
	private int m_id;

	public Actions()
	{
		this.m_id = g_id;
		g_id++;
	}
	public int getId() {
		return this.m_id;
	}
	public abstract void update(float timePass);
	public abstract bool isDone(); 
	public abstract void effect(object obj);
	public abstract object result();
	public abstract int getType();
	public abstract void reset();
	public abstract void finish();
	public virtual void addAction(Actions act) {}
	public virtual void clearActions() {}
}
