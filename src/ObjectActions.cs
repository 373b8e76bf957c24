/*
 * Runs timed, tween-style actions that are advanced by per-frame time deltas. Most leaf actions
 * add the delta to their elapsed time; the tweening ones then clamp progress to 1, ease or
 * linearly interpolate a value, and may pass getType(), getId() and result() to an ActionListener.
 * Rotate and Scale can also write that value onto a GameObject through effect. Sequence, Split and
 * Loop keep children in a UnityScript Array and drive them in order, in parallel or in a cycle.
 * IteratorActionArray treats a plain array as a queue, so call update before reading effect or
 * result.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable()]
public class ObjectActions
{
	/// <summary>
	/// This works in two passes. First it removes finished entries, and i-- revisits the index that
	/// the shifted next entry now occupies. Then only the front entry gets the delta. Example: with
	/// [A done, B, C], A is dropped and only B advances, so C waits until B is done and pruned on a
	/// later call. Every entry must be an Actions.
	/// </summary>
	public static void IteratorActionArray(UnityScript.Lang.Array actArray, float deltaTime)
	{
		if (actArray == null)
			return;
		if (actArray.Count > 0)
		{
			Actions act = null;
			for (int i = 0; i < actArray.Count; i++)
			{
				act = actArray[i] as Actions;
				if (act.isDone())
				{
					actArray.RemoveAt(i);
					i--;
				}
			}
			if (actArray.Count > 0)
			{
				act = actArray[0] as Actions;
				act.update(deltaTime);
			}
		}
	}

	/// <summary>
	/// Eases a Euler-angle vector from a source (zero unless one is given) to a target over
	/// m_duration seconds. Only easeOutQuad gets its own curve; every other EaseType, easeInQuad
	/// included, falls back to a linear Lerp.
	/// </summary>
	[Serializable()]
	public class RotateAction : Actions
	{
		private float m_duration;
		private float m_elapsed;
		private iTween.EaseType m_interpType;
		private float m_progress;
		private Vector3 m_targetRotation = Vector3.zero;
		private Vector3 m_sourceRotation = Vector3.zero;
		private Vector3 m_curRotation = Vector3.zero;
		/// <summary>
		/// Optional; when set, it receives the current rotation after every update that advances
		/// the action.
		/// </summary>
		private ActionListener m_act;

		public RotateAction(float duration, iTween.EaseType interpAction, Vector3 rotation)
		{
			m_duration = duration;
			m_sourceRotation = Vector3.zero;
			m_targetRotation = rotation;
			m_interpType = interpAction;
		}

		public RotateAction(float duration, iTween.EaseType interpAction, Vector3 source, Vector3 target)
		{
			m_duration = duration;
			m_sourceRotation = source;
			m_targetRotation = target;
			m_interpType = interpAction;
		}

		public RotateAction(float duration, iTween.EaseType interpAction, Vector3 rotation, ActionListener act)
		{
			m_duration = duration;
			m_sourceRotation = Vector3.zero;
			m_targetRotation = rotation;
			m_interpType = interpAction;
			m_act = act;
		}

		/// <summary>
		/// Example: with a duration of 2, deltas of 0.5 give progress 0.25, then 0.5, and so on. A
		/// last delta that pushes elapsed to 2.1 is clamped to progress 1, so the exact target is
		/// reached. With a duration of zero or less the action is done from the start, so no value
		/// is computed and m_curRotation stays zero.
		/// </summary>
		public override void update(float timePass)
		{
			if (isDone())
				return;
			m_elapsed += timePass;
			m_progress = Mathf.Min(m_elapsed / m_duration, 1f);
			if (m_interpType == iTween.EaseType.easeOutQuad)
			{
				m_curRotation.x = iTween.easeOutQuad(m_sourceRotation.x, m_targetRotation.x, m_progress);
				m_curRotation.y = iTween.easeOutQuad(m_sourceRotation.y, m_targetRotation.y, m_progress);
				m_curRotation.z = iTween.easeOutQuad(m_sourceRotation.z, m_targetRotation.z, m_progress);
			}
			else
			{
				m_curRotation = Vector3.Lerp(m_sourceRotation, m_targetRotation, m_progress);
			}
			if (m_act != null)
				m_act.Run(getType(), getId(), result());
		}

		public override bool isDone()
		{
			// The check is written as a negated less-than, so a NaN elapsed or duration also
			// counts as done.
			return !(m_elapsed < m_duration);
		}

		public override void effect(object obj)
		{
			GameObject target = obj as GameObject;
			// Only yaw (y) becomes the local rotation. A positive x is then applied on top as a
			// world-space pitch. z is ignored, and so is an x of zero or below.
			target.transform.localRotation = Quaternion.Euler(0f, m_curRotation.y, 0f);
			if (m_curRotation.x > 0)
				target.transform.Rotate(m_curRotation.x, 0f, 0f, Space.World);
		}

		public override object result()
		{
			return m_curRotation;
		}

		public override int getType()
		{
			return (int)Action_Type.Rotate;
		}

		public override void reset()
		{
			// This zeroes the current value instead of restoring the source, so result() reads
			// zero until the next update. LoopAction calls this when it moves past a child.
			m_elapsed = 0;
			m_progress = 0;
			m_curRotation = Vector3.zero;
		}

		public override void finish()
		{
		}
	}

	/// <summary>
	/// Uses the same timing as RotateAction but has separate easeOutQuad and easeInQuad curves.
	/// effect writes the current value straight to localScale.
	/// </summary>
	[Serializable()]
	public class ScaleAction : Actions
	{
		private float m_duration;
		private float m_elapsed;
		private iTween.EaseType m_interpType;
		private float m_progress;
		private Vector3 m_sourceScale = Vector3.one;
		private Vector3 m_targetScale = Vector3.one;
		/// <summary>
		/// Starts at zero, so calling effect before the first update sets the target's scale to
		/// zero.
		/// </summary>
		private Vector3 m_curentScale = Vector3.zero;
		private ActionListener m_act;

		public ScaleAction(float duration, iTween.EaseType interpAction, Vector3 sourceScale, Vector3 targetScale)
		{
			m_duration = duration;
			m_interpType = interpAction;
			m_sourceScale = sourceScale;
			m_targetScale = targetScale;
		}

		public ScaleAction(float duration, iTween.EaseType interpAction, Vector3 sourceScale, Vector3 targetScale, ActionListener act)
		{
			m_duration = duration;
			m_interpType = interpAction;
			m_sourceScale = sourceScale;
			m_targetScale = targetScale;
			m_act = act;
		}

		public override void update(float timePass)
		{
			if (isDone())
				return;
			m_elapsed += timePass;
			m_progress = Mathf.Min(m_elapsed / m_duration, 1f);
			if (m_interpType == iTween.EaseType.easeOutQuad)
			{
				// easeOutQuad starts fast: at progress 0.5, a component going from 1 to 3 is
				// already at 2.5.
				m_curentScale.x = iTween.easeOutQuad(m_sourceScale.x, m_targetScale.x, m_progress);
				m_curentScale.y = iTween.easeOutQuad(m_sourceScale.y, m_targetScale.y, m_progress);
				m_curentScale.z = iTween.easeOutQuad(m_sourceScale.z, m_targetScale.z, m_progress);
			}
			else if (m_interpType == iTween.EaseType.easeInQuad)
			{
				// easeInQuad starts slow: at progress 0.5, 1 to 3 gives 1 + 2 * 0.25 = 1.5.
				m_curentScale.x = iTween.easeInQuad(m_sourceScale.x, m_targetScale.x, m_progress);
				m_curentScale.y = iTween.easeInQuad(m_sourceScale.y, m_targetScale.y, m_progress);
				m_curentScale.z = iTween.easeInQuad(m_sourceScale.z, m_targetScale.z, m_progress);
			}
			else
			{
				m_curentScale = Vector3.Lerp(m_sourceScale, m_targetScale, m_progress);
			}
			if (m_act != null)
				m_act.Run(getType(), getId(), result());
		}

		public override bool isDone()
		{
			return !(m_elapsed < m_duration);
		}

		public override void effect(object obj)
		{
			GameObject target = obj as GameObject;
			target.transform.localScale = m_curentScale;
		}

		public override object result()
		{
			return m_curentScale;
		}

		public override int getType()
		{
			return (int)Action_Type.Scale;
		}

		public override void reset()
		{
			m_elapsed = 0;
			m_progress = 0;
			m_curentScale = Vector3.zero;
		}

		public override void finish()
		{
		}
	}

	/// <summary>
	/// Only lets time pass. In a sequence or an IteratorActionArray queue it holds back the next
	/// entry until its duration has elapsed.
	/// </summary>
	[Serializable()]
	public class SleepAction : Actions
	{
		private float m_duration;
		private float m_elapsed;

		public SleepAction(float duration)
		{
			m_duration = duration;
		}

		public override void update(float timePass)
		{
			if (isDone())
				return;
			m_elapsed += timePass;
		}

		public override bool isDone()
		{
			return !(m_elapsed < m_duration);
		}

		public override void effect(object obj)
		{
		}

		public override object result()
		{
			return null;
		}

		public override int getType()
		{
			return (int)Action_Type.Sleep;
		}

		public override void reset()
		{
			m_elapsed = 0;
		}

		public override void finish()
		{
		}
	}

	/// <summary>
	/// Interpolates an offset from zero toward m_targetOffset. effect does nothing, so the value
	/// reaches callers only through result() or the listener.
	/// </summary>
	[Serializable()]
	public class MoveOffsetAction : Actions
	{
		private float m_duration;
		private float m_elapsed;
		private iTween.EaseType m_interpType;
		private float m_progress;
		private Vector3 m_targetOffset = Vector3.one;
		private Vector3 m_curentOffset = Vector3.one;
		private ActionListener m_act;

		public MoveOffsetAction(float duration, iTween.EaseType interpAction, Vector3 targetOffset)
		{
			m_duration = duration;
			m_interpType = interpAction;
			m_targetOffset = targetOffset;
		}

		public MoveOffsetAction(float duration, iTween.EaseType interpAction, Vector3 targetOffset, ActionListener act)
		{
			m_duration = duration;
			m_interpType = interpAction;
			m_targetOffset = targetOffset;
			m_act = act;
		}

		public override void update(float timePass)
		{
			if (isDone())
				return;
			m_elapsed += timePass;
			m_progress = Mathf.Min(m_elapsed / m_duration, 1f);
			if (m_interpType == iTween.EaseType.easeOutQuad)
			{
				m_curentOffset.x = iTween.easeOutQuad(0f, m_targetOffset.x, m_progress);
				m_curentOffset.y = iTween.easeOutQuad(0f, m_targetOffset.y, m_progress);
				m_curentOffset.z = iTween.easeOutQuad(0f, m_targetOffset.z, m_progress);
			}
			else
			{
				// Every EaseType other than easeOutQuad, easeInQuad included, is linear here.
				m_curentOffset = Vector3.Lerp(Vector3.zero, m_targetOffset, m_progress);
			}
			if (m_act != null)
				m_act.Run(getType(), getId(), result());
		}

		public override bool isDone()
		{
			return !(m_elapsed < m_duration);
		}

		public override void effect(object obj)
		{
		}

		public override object result()
		{
			return m_curentOffset;
		}

		public override int getType()
		{
			return (int)Action_Type.MoveOffset;
		}

		public override void reset()
		{
			m_elapsed = 0;
			m_progress = 0;
			m_curentOffset = Vector3.zero;
		}

		public override void finish()
		{
		}
	}

	/// <summary>
	/// A scalar version that eases one float between source and target. result() returns it boxed
	/// as an object, so readers must unbox it to float.
	/// </summary>
	[Serializable()]
	public class AlphaAction : Actions
	{
		private float m_duration;
		private float m_elapsed;
		private iTween.EaseType m_interpType;
		private float m_progress;
		private float m_targetAlpha;
		private float m_sourceAlpha;
		private float m_currentAlpha;
		private ActionListener m_act;

		public AlphaAction(float duration, iTween.EaseType interpAction, float sourceAlpha, float targetAlpha)
		{
			m_duration = duration;
			m_interpType = interpAction;
			m_targetAlpha = targetAlpha;
			m_sourceAlpha = sourceAlpha;
		}

		public AlphaAction(float duration, iTween.EaseType interpAction, float sourceAlpha, float targetAlpha, ActionListener act)
		{
			m_duration = duration;
			m_interpType = interpAction;
			m_targetAlpha = targetAlpha;
			m_sourceAlpha = sourceAlpha;
			m_act = act;
		}

		public override void update(float timePass)
		{
			if (isDone())
				return;
			m_elapsed += timePass;
			m_progress = Mathf.Min(m_elapsed / m_duration, 1f);
			if (m_interpType == iTween.EaseType.easeOutQuad)
				m_currentAlpha = iTween.easeOutQuad(m_sourceAlpha, m_targetAlpha, m_progress);
			else
				m_currentAlpha = Mathf.Lerp(m_sourceAlpha, m_targetAlpha, m_progress);
			if (m_act != null)
				m_act.Run(getType(), getId(), result());
		}

		public override bool isDone()
		{
			return !(m_elapsed < m_duration);
		}

		public override void effect(object obj)
		{
		}

		public override object result()
		{
			return m_currentAlpha;
		}

		public override int getType()
		{
			return (int)Action_Type.Alpha;
		}

		public override void reset()
		{
			m_elapsed = 0;
			m_progress = 0;
			m_currentAlpha = 0;
		}

		public override void finish()
		{
		}
	}

	/// <summary>
	/// Interpolates a position with the same three-way curve choice as ScaleAction. effect is
	/// empty, so the position is applied by whoever reads result() or listens.
	/// </summary>
	[Serializable()]
	public class MoveAction : Actions
	{
		private float m_duration;
		private float m_elapsed;
		private iTween.EaseType m_interpType;
		private float m_progress;
		private Vector3 m_targetPos = Vector3.zero;
		private Vector3 m_sourcePos = Vector3.zero;
		private Vector3 m_curentPos = Vector3.zero;
		private ActionListener m_act;

		public MoveAction(float duration, iTween.EaseType interpAction, Vector3 sourcePos, Vector3 targetPos)
		{
			m_duration = duration;
			m_interpType = interpAction;
			m_targetPos = targetPos;
			m_sourcePos = sourcePos;
		}

		public MoveAction(float duration, iTween.EaseType interpAction, Vector3 sourcePos, Vector3 targetPos, ActionListener act)
		{
			m_duration = duration;
			m_interpType = interpAction;
			m_targetPos = targetPos;
			m_sourcePos = sourcePos;
			m_act = act;
		}

		public override void update(float timePass)
		{
			if (isDone())
				return;
			m_elapsed += timePass;
			m_progress = Mathf.Min(m_elapsed / m_duration, 1f);
			if (m_interpType == iTween.EaseType.easeOutQuad)
			{
				m_curentPos.x = iTween.easeOutQuad(m_sourcePos.x, m_targetPos.x, m_progress);
				m_curentPos.y = iTween.easeOutQuad(m_sourcePos.y, m_targetPos.y, m_progress);
				m_curentPos.z = iTween.easeOutQuad(m_sourcePos.z, m_targetPos.z, m_progress);
			}
			else if (m_interpType == iTween.EaseType.easeInQuad)
			{
				m_curentPos.x = iTween.easeInQuad(m_sourcePos.x, m_targetPos.x, m_progress);
				m_curentPos.y = iTween.easeInQuad(m_sourcePos.y, m_targetPos.y, m_progress);
				m_curentPos.z = iTween.easeInQuad(m_sourcePos.z, m_targetPos.z, m_progress);
			}
			else
			{
				m_curentPos = Vector3.Lerp(m_sourcePos, m_targetPos, m_progress);
			}
			if (m_act != null)
				m_act.Run(getType(), getId(), result());
		}

		public override bool isDone()
		{
			return !(m_elapsed < m_duration);
		}

		public override void effect(object obj)
		{
		}

		public override object result()
		{
			return m_curentPos;
		}

		public override int getType()
		{
			return (int)Action_Type.Move;
		}

		public override void reset()
		{
			m_elapsed = 0;
			m_progress = 0;
			m_curentPos = Vector3.zero;
		}

		public override void finish()
		{
		}
	}

	/// <summary>
	/// A timer whose listener runs once with a null result. With a duration of zero or less it is
	/// done at once, and the listener is not run.
	/// </summary>
	[Serializable()]
	public class DestroyAction : Actions
	{
		private float m_duration;
		private float m_elapsed;
		private ActionListener m_act;

		public DestroyAction(float duration, ActionListener act)
		{
			m_duration = duration;
			m_act = act;
		}

		public override void update(float timePass)
		{
			if (isDone())
				return;
			m_elapsed += timePass;
			// Checking again after adding the delta catches the update on which elapsed first
			// reaches the duration. The early return above keeps later updates from running the
			// listener again.
			if (isDone() && m_act != null)
				m_act.Run(getType(), getId(), result());
		}

		public override bool isDone()
		{
			return !(m_elapsed < m_duration);
		}

		public override void effect(object obj)
		{
		}

		public override object result()
		{
			return null;
		}

		public override int getType()
		{
			return (int)Action_Type.Destroy;
		}

		public override void reset()
		{
			m_elapsed = 0;
		}

		public override void finish()
		{
		}
	}

	/// <summary>
	/// Runs a script callback once after a delay. The two constructors fill different fields, and
	/// m_useParamCB picks which one onDone calls: a callback with no arguments, or one that takes
	/// m_param as its only argument.
	/// </summary>
	[Serializable()]
	public class LuaAction : Actions
	{
		private float m_duration;
		private float m_elapsed;
		private ICallable m_callback;
		private object m_param;
		private ICallable m_paramCB;
		private bool m_useParamCB;

		public LuaAction(float duration, ICallable callback)
		{
			m_duration = duration;
			m_callback = callback;
			m_useParamCB = false;
		}

		public LuaAction(float duration, ICallable callback, object param)
		{
			m_duration = duration;
			m_paramCB = callback;
			m_param = param;
			m_useParamCB = true;
		}

		public override void update(float timePass)
		{
			if (isDone())
				return;
			m_elapsed += timePass;
			// Fires only on the update that crosses the duration; the guard at the top stops any
			// later call.
			if (isDone())
				onDone();
		}

		public override bool isDone()
		{
			return !(m_elapsed < m_duration);
		}

		public override void effect(object obj)
		{
		}

		public override object result()
		{
			return null;
		}

		public override int getType()
		{
			return (int)Action_Type.Lua;
		}

		public override void reset()
		{
			m_elapsed = 0;
		}

		public override void finish()
		{
			// Pushes elapsed past the duration so that isDone is true and later updates return
			// early. It then runs the callback right away, even if the delay has not passed.
			// Calling finish after a natural finish runs the callback a second time.
			m_elapsed = m_duration + 0.1f;
			onDone();
		}

		private void onDone()
		{
			if (m_useParamCB)
			{
				if (m_paramCB != null)
					m_paramCB.Call(new object[] { m_param });
			}
			else if (m_callback != null)
			{
				// The form without arguments is passed an empty argument array, not null.
				m_callback.Call(new object[0]);
			}
		}
	}

	/// <summary>
	/// Drives a fade value from 0 to 1 and pushes it to a callback on each update that advances it.
	/// There are no source or target values; the ease type only shapes the curve. Example: at
	/// progress 0.5, easeOutQuad gives 0.75, easeInQuad 0.25 and any other type 0.5.
	/// </summary>
	[Serializable()]
	public class LuaAlphaAction : Actions
	{
		private float m_duration;
		private float m_elapsed;
		private iTween.EaseType m_interpType;
		private float m_progress;
		private float m_currentAlpha;
		/// <summary>
		/// Defaults to a no-op for the constructor that takes no callback.
		/// </summary>
		private Action<float> m_callback = alpha => { };

		public LuaAlphaAction(float duration, iTween.EaseType interpAction)
		{
			m_duration = duration;
			m_interpType = interpAction;
		}

		public LuaAlphaAction(float duration, iTween.EaseType interpAction, object callback)
		{
			m_duration = duration;
			m_interpType = interpAction;
			// A C# Action<float> is used as it is, and an ICallable is wrapped so it receives the
			// alpha as its single argument. For anything else both casts fail and m_callback ends
			// up null, which update checks for.
			m_callback = callback as Action<float>;
			ICallable callable = callback as ICallable;
			if (m_callback == null && callable != null)
				m_callback = alpha => callable.Call(new object[] { alpha });
		}

		public override void update(float timePass)
		{
			if (isDone())
				return;
			m_elapsed += timePass;
			m_progress = Mathf.Min(m_elapsed / m_duration, 1f);
			if (m_interpType == iTween.EaseType.easeOutQuad)
				m_currentAlpha = iTween.easeOutQuad(0f, 1f, m_progress);
			else if (m_interpType == iTween.EaseType.easeInQuad)
				m_currentAlpha = iTween.easeInQuad(0f, 1f, m_progress);
			else
				m_currentAlpha = Mathf.Lerp(0f, 1f, m_progress);
			if (m_callback != null)
				m_callback(m_currentAlpha);
		}

		public override bool isDone()
		{
			return !(m_elapsed < m_duration);
		}

		public override void effect(object obj)
		{
		}

		public override object result()
		{
			return m_currentAlpha;
		}

		public override int getType()
		{
			return (int)Action_Type.LuaAlpha;
		}

		public override void reset()
		{
			m_elapsed = 0;
			m_progress = 0;
			m_currentAlpha = 0;
		}

		public override void finish()
		{
		}
	}

	/// <summary>
	/// Cycles through its children: one child runs at a time, and when it is done it is reset and
	/// the next index, wrapping modulo the count, takes over. isDone reports only m_stoped, not the
	/// state of the children.
	/// </summary>
	[Serializable()]
	public class LoopAction : Actions
	{
		private bool m_stoped;
		private UnityScript.Lang.Array _actions;
		private Actions _dumyAct;
		/// <summary>
		/// -1 means the loop has not started yet; the first update moves it to 0.
		/// </summary>
		private int _curAction;

		public LoopAction()
		{
			_actions = new UnityScript.Lang.Array();
			_curAction = -1;
		}

		public override void update(float timePass)
		{
			if (_actions.Count <= 0)
				return;
			if (_curAction == -1)
				_curAction = 0;
			_dumyAct = _actions[_curAction] as Actions;
			// The update that finds a finished child gives its delta to the next child. Example:
			// with [Sleep(1), Rotate(2)], once Rotate is done it is reset, and index (1+1) % 2 = 0
			// starts the sleep again. With one child, (0+1) % 1 = 0 restarts that same child.
			if (_dumyAct.isDone())
			{
				_dumyAct.reset();
				_curAction = (_curAction + 1) % _actions.Count;
				_dumyAct = _actions[_curAction] as Actions;
			}
			_dumyAct.update(timePass);
		}

		public override bool isDone()
		{
			return m_stoped;
		}

		public override void effect(object obj)
		{
		}

		public override object result()
		{
			return null;
		}

		public override int getType()
		{
			return (int)Action_Type.Loop;
		}

		public override void addAction(Actions act)
		{
			_actions.Add(act);
		}

		/// <summary>
		/// Only the current child needs a reset here, because children the loop already moved past
		/// were reset at that point. Setting the index to -1 makes the next update begin at the
		/// first child.
		/// </summary>
		public override void reset()
		{
			if (_curAction != -1)
			{
				_dumyAct = _actions[_curAction] as Actions;
				_dumyAct.reset();
			}
			_curAction = -1;
		}

		public override void finish()
		{
		}
	}

	/// <summary>
	/// Starts the web request as soon as it is constructed. update does nothing because the request
	/// advances on its own, and the action is done once the request reports done. result() hands
	/// back the WWW object for the caller to read.
	/// </summary>
	[Serializable()]
	public class WWWAction : Actions
	{
		private WWW wurl;

		public WWWAction(string url)
		{
			wurl = new WWW(url);
		}

		public override void update(float timePass)
		{
		}

		public override bool isDone()
		{
			// A null request also counts as done.
			return wurl == null || wurl.isDone;
		}

		public override void effect(object obj)
		{
		}

		public override object result()
		{
			return wurl;
		}

		public override int getType()
		{
			return (int)Action_Type.W3;
		}

		/// <summary>
		/// The request is not restarted.
		/// </summary>
		public override void reset()
		{
		}

		public override void finish()
		{
		}
	}

	/// <summary>
	/// Runs children one after another, front first, and removes each one once it is done.
	/// </summary>
	[Serializable()]
	public class SequenceAction : Actions
	{
		private UnityScript.Lang.Array _actions;
		private Actions _dumyAct;

		public SequenceAction()
		{
			_actions = new UnityScript.Lang.Array();
		}

		public override void update(float timePass)
		{
			if (_actions.Count <= 0)
				return;
			// At most one child is removed per call. With [A done, B], A is dropped and B gets
			// this frame's delta. If B was already done too, its update returns early and it is
			// dropped on the next call.
			_dumyAct = _actions[0] as Actions;
			if (_dumyAct.isDone())
				_actions.RemoveAt(0);
			if (_actions.Count <= 0)
				return;
			_dumyAct = _actions[0] as Actions;
			_dumyAct.update(timePass);
		}

		/// <summary>
		/// Done when empty or when every queued child reports done.
		/// </summary>
		public override bool isDone()
		{
			if (_actions.Count <= 0)
				return true;
			for (int i = 0; i < _actions.Count; i++)
			{
				_dumyAct = _actions[i] as Actions;
				if (!_dumyAct.isDone())
					return false;
			}
			return true;
		}

		/// <summary>
		/// Forwards to the front child. After the last child finishes, that child stays at the
		/// front until the next update removes it, so its final value can still be read.
		/// </summary>
		public override void effect(object obj)
		{
			if (_actions.Count <= 0)
				return;
			_dumyAct = _actions[0] as Actions;
			_dumyAct.effect(obj);
		}

		public override object result()
		{
			if (_actions.Count <= 0)
				return null;
			_dumyAct = _actions[0] as Actions;
			return _dumyAct.result();
		}

		public override void addAction(Actions act)
		{
			_actions.Add(act);
		}

		/// <summary>
		/// Dropping every child makes isDone true at once.
		/// </summary>
		public override void clearActions()
		{
			_actions.Clear();
		}

		public override int getType()
		{
			return (int)Action_Type.Sequence;
		}

		public override void reset()
		{
		}

		public override void finish()
		{
		}
	}

	/// <summary>
	/// Runs all children in parallel, and each one gets the same delta on every update.
	/// </summary>
	[Serializable()]
	public class SplitAction : Actions
	{
		private UnityScript.Lang.Array _actions;
		private Actions _dumyAct;

		public SplitAction()
		{
			_actions = new UnityScript.Lang.Array();
		}

		public override void update(float timePass)
		{
			if (_actions.Count <= 0)
				return;
			for (int i = 0; i < _actions.Count; i++)
			{
				_dumyAct = _actions[i] as Actions;
				// Pruning comes before updating, so a child that finishes during update N is
				// removed at update N+1. Because isDone only checks for an empty list, it turns
				// true one update after the last child finishes.
				if (_dumyAct.isDone())
				{
					_actions.RemoveAt(i);
					i--;
				}
			}
			if (_actions.Count <= 0)
				return;
			for (int i = 0; i < _actions.Count; i++)
			{
				_dumyAct = _actions[i] as Actions;
				_dumyAct.update(timePass);
			}
		}

		public override bool isDone()
		{
			return _actions.Count <= 0;
		}

		public override void effect(object obj)
		{
		}

		public override object result()
		{
			return null;
		}

		public override void addAction(Actions act)
		{
			_actions.Add(act);
		}

		public override void clearActions()
		{
			_actions.Clear();
		}

		public override int getType()
		{
			return (int)Action_Type.Split;
		}

		public override void reset()
		{
		}

		public override void finish()
		{
		}
	}

	/// <summary>
	/// getType casts these to int for ActionListener.Run, so listeners receive the numbers
	/// themselves; renumbering changes the values they get.
	/// </summary>
	[Serializable()]
	public enum Action_Type
	{
		Rotate = 0,
		Scale = 1,
		Sequence = 2,
		Split = 3,
		Sleep = 4,
		MoveOffset = 5,
		Alpha = 6,
		Move = 7,
		Destroy = 8,
		Lua = 9,
		LuaAlpha = 10,
		Loop = 11,
		W3 = 12,
	}
}
