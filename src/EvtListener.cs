/// <summary>
/// Base class for event listeners whose run receives a payload. The event name defaults to
/// DEFAULT_EVENT until setEventName changes it.
/// </summary>
public abstract class EvtListener
{
	private string m_event_name = "DEFAULT_EVENT";

	public string getEventName()
	{
		return this.m_event_name;
	}

	public void setEventName(string eventName)
	{
		this.m_event_name = eventName;
	}

	protected EvtListener()
	{
	}

	public abstract void run(object payload);
}
