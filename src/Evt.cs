using System;
using System.Collections.Generic;

/// <summary>
/// The event bus: listeners are kept under the event name they subscribe to, and a publish runs
/// each listener kept under that name with the payload.
/// </summary>
[Serializable]
public class Evt
{
    public const string PLAY_SOUND_EVENT = "PLAY_SOUND_EVENT";
    public const string UPDATE_SCORE_EVENT = "UPDATE_SCORE_EVENT";
    public const string UPDATE_BEST_SCORE_EVENT = "UPDATE_BEST_SCORE_EVENT";
    public const string DESTROY_ON_COLLISION = "DESTROY_ON_COLLISION";
    public const string BOUNCE_WATER_SPLASH = "BOUNCE_WATER_SPLASH";
    public const string START_NEW_TURN = "START_NEW_TURN";
    public const string END_FLIGHT = "END_FLIGHT";
    public const string RECORD_UPDATED = "RECORD_UPDATED";
    public const string HALF_DUR_PASSED = "HALF_DUR_PASSED";

    [NonSerialized]
    private static Evt m_instance;

    private List<EvtListener> m_listeners = new List<EvtListener>();

    public static Evt getInstance()
    {
        if (m_instance == null)
        {
            m_instance = new Evt();
        }
        return m_instance;
    }

    public void subscribe(string eventName, EvtListener listener)
    {
        listener.setEventName(eventName);
        m_listeners.Add(listener);
    }

    public void publish(string eventName, object payload)
    {
        // A copy, so a listener may subscribe while the event runs.
        foreach (EvtListener listener in m_listeners.ToArray())
        {
            if (listener.getEventName() == eventName)
            {
                listener.run(payload);
            }
        }
    }
}
