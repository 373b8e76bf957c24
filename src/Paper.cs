/*
 * Drives one throwable paper object through a throw cycle held by a Level. A level and visual must
 * be set with SetObject before StartThrow, Restart or Update use curLevel. While throwing, Update
 * advances the level each frame and copies its ball position, scale and flipbook frame onto this
 * object. When the level waits for input, Restart resets the object. When not throwing, Update
 * instead ticks the rewind ball, the slide-down move and the queued new-ball actions.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Paper : MonoBehaviour
{
	/// <summary>
	/// This is optional and is null-checked before each use; without it no flipbook frames play.
	/// </summary>
	private PaperAmin paperAmin_;

	private int _frameCount;

	private float _clipTime;

	/// <summary>
	/// This is the flipbook playback rate in frames per second.
	/// </summary>
	private int _fps;

	private int _loopStart;

	private Level curLevel;

	private int _paperType;

	private ObjectActions.RotateAction _rotateAct;

	private MeshRenderer _paperRenderer;

	private Vector3 _defaultRotation;

	/// <summary>
	/// Restart fills this array, and only the non-throwing branch of Update advances it.
	/// </summary>
	private Array _newBallActionArray;

	/// <summary>
	/// This is set true only by the callback that Restart queues, and cleared again on each
	/// Restart.
	/// </summary>
	private bool _ready_to_throw;

	private RewindBall _rewind_ball;

	private ObjectActions.MoveOffsetAction _slideBallDownAction;

	private bool _is_throwing;

	public Paper()
	{
		_fps = 16;
		// This is the rotation used for mesh objects whose info gives a zero rotation.
		_defaultRotation = new Vector3(1070f, 0f, 0f);
		_newBallActionArray = new Array();
		_rewind_ball = new RewindBall();
	}

	public virtual void Start()
	{
	}

	public virtual void SetObject(Level selLevel, GameObject obj, int objType)
	{
		// The level is stored first because the object setup and later calls read curLevel.
		SetLevel(selLevel);
		SetObject(obj, objType);
	}

	public virtual void SetObject(GameObject obj, int objType)
	{
		// Swapping objects destroys the old renderer's GameObject first, so only one paper visual
		// exists at a time; the same object again is kept.
		if (_paperRenderer != null && _paperRenderer.gameObject != obj)
		{
			UnityEngine.Object.Destroy(_paperRenderer.gameObject);
			_paperRenderer = null;
		}
		paperAmin_ = (PaperAmin)obj.GetComponent(typeof(PaperAmin));
		_paperType = objType;
		_frameCount = 0;
		// When no PaperAmin is present the frame count stays 0, so UpdateAminFrame skips the
		// flipbook.
		if ((bool)paperAmin_)
		{
			_frameCount = paperAmin_.GetFrameCount();
		}
		_paperRenderer = (MeshRenderer)obj.GetComponent(typeof(MeshRenderer));
		Color color = ThrowObjDefs.object_info[objType].color;
		// White means no tint. The material property gives this renderer its own copy, so the tint
		// does not spread to other objects.
		if (color != Color.white)
		{
			_paperRenderer.material.color = color;
		}
	}

	public virtual int GetObjectType()
	{
		return _paperType;
	}

	public virtual void EnableRenderer(bool enabled)
	{
		if ((bool)_paperRenderer)
		{
			_paperRenderer.enabled = enabled;
		}
	}

	private void SetLevel(Level selLevel)
	{
		curLevel = selLevel;
	}

	public virtual Level GetLevel()
	{
		return curLevel;
	}

	private void UpdateAminFrame()
	{
		if (!RuntimeServices.EqualityOperator(_rotateAct, null) && !_rotateAct.isDone())
		{
			_rotateAct.update(Time.deltaTime);
			_rotateAct.effect(this.gameObject);
		}
		if (_frameCount <= 0 || !paperAmin_)
		{
			return;
		}
		// For example, at 16 fps with a 0.05 s frame the clip time grows by 0.8. A clip time of
		// 10.4 with 8 frames gives frame 2.
		_clipTime += Time.deltaTime * (float)_fps;
		int frame = (int)((_clipTime + (float)_loopStart) % (float)_frameCount);
		if ((bool)paperAmin_)
		{
			paperAmin_.UpdateFrame(frame);
		}
	}

	public virtual void Update()
	{
		if (_is_throwing)
		{
			// The level is advanced before its state is queried, so the checks below see this
			// frame's result.
			curLevel.update(Time.deltaTime);
			if (curLevel.isTossing())
			{
				UpdateAminFrame();
			}
			if (curLevel.isOnLand() && (bool)paperAmin_)
			{
				paperAmin_.UpdateFrame(0);
			}
			if (curLevel.isWaitingInput())
			{
				Restart(new Vector3(Level.BALL_START_POS.x, Level.BALL_START_POS.y, Level.BALL_START_POS.z));
			}
			else
			{
				updatePositionFromData();
			}
		}
		else
		{
			if (_rewind_ball.isRunning())
			{
				_rewind_ball.tick(Time.deltaTime);
			}
			if (!RuntimeServices.EqualityOperator(_slideBallDownAction, null) && !_slideBallDownAction.isDone())
			{
				_slideBallDownAction.update(Time.deltaTime);
			}
			if (_newBallActionArray.Count > 0)
			{
				ObjectActions.IteratorActionArray(_newBallActionArray, Time.deltaTime);
			}
		}
	}

	public virtual void StartThrow(Vector2 dragPos)
	{
		curLevel.PaperType = _paperType;
		// The paper type is handed to the level even if the throw is refused. isThrowing also
		// counts a running rewind, so no new throw starts during one.
		if (!isThrowing() && curLevel.OnPtrUp(new v2f(dragPos.x, dragPos.y)))
		{
			_is_throwing = true;
			if ((bool)paperAmin_)
			{
				paperAmin_.enabled = true;
			}
			if (ThrowObjDefs.object_info[_paperType].isMeshObj)
			{
				Vector3 rotation = ThrowObjDefs.object_info[_paperType].rotation;
				if (rotation.Equals(Vector3.zero))
				{
					rotation = _defaultRotation;
				}
				// The spin lasts as long as the ball flight, BALL_DUR.
				_rotateAct = new ObjectActions.RotateAction(Level.BALL_DUR, iTween.EaseType.easeOutQuad, rotation);
			}
			GameManager.GetSingleton().GetSceneManager().OnStartFlight();
		}
	}

	public virtual void OnRotationUpdate(Vector3 rotation)
	{
		this.gameObject.transform.localRotation = Quaternion.Euler(rotation);
	}

	public virtual void updatePositionFromData()
	{
		float depthOffset = 0f;
		// The extra depth applies only once the ball is past the basket's z or has landed.
		if (curLevel.m_ball_pos.z > curLevel.m_info.basket.pos.z || curLevel.isOnLand())
		{
			depthOffset = ThrowObjDefs.object_info[_paperType].distance_added;
		}
		Vector3 position = new Vector3(curLevel.m_ball_pos.x, curLevel.m_ball_pos.y, curLevel.m_ball_pos.z + depthOffset);
		// X is scaled about 160. For example, x 200 with a modifier of 0.5 becomes 160 + 40 × 0.5
		// = 180.
		position.x = 160f + (position.x - 160f) * curLevel.m_ball_x_mod;
		base.transform.position = position;
		float scale = curLevel.ballScale();
		// This keeps a far ball from shrinking below a fixed minimum scale.
		scale = Math.Max(scale, 0.03488372f);
		base.transform.localScale = new Vector3(scale, scale, scale);
	}

	public virtual void Restart(Vector3 pos)
	{
		// The ball starts 150 units low, and the queued move then offsets it 150 units up.
		this.gameObject.transform.localPosition = new Vector3(pos.x, pos.y - 150f, pos.z);
		this.gameObject.transform.localScale = Vector3.one;
		_ready_to_throw = false;
		_is_throwing = false;
		prepareInput();
		_newBallActionArray.Clear();
		// The listener records the current local position when it is built, so it must be created
		// after the position is set above.
		RestartActionsListener restartActionsListener = new RestartActionsListener(this.gameObject);
		Actions action = new ObjectActions.MoveOffsetAction(0.3f, iTween.EaseType.easeOutQuad, new Vector3(0f, 150f, 0f), restartActionsListener);
		_newBallActionArray.Add(action);
		// This second action's callback sets the ready flag.
		action = new ObjectActions.LuaAction(0.0001f, new CallableAction(delegate
		{
			prepareThrow();
		}));
		_newBallActionArray.Add(action);
	}

	public virtual bool IsReady()
	{
		return _ready_to_throw;
	}

	private void prepareThrow()
	{
		_ready_to_throw = true;
	}

	private void prepareInput()
	{
		if ((bool)paperAmin_)
		{
			paperAmin_.UpdateFrame(_loopStart);
			paperAmin_.enabled = false;
		}
		EnableRenderer(true);
		base.transform.localRotation = Quaternion.identity;
		_is_throwing = false;
		GameManager.GetSingleton().GetSceneManager().SetWindSpeed(curLevel.m_active_wind, curLevel.m_wind_accel_rate);
	}

	public virtual void setRewindBall(bool bounce)
	{
		_rewind_ball.prep(curLevel.m_location, Level.BALL_DUR, curLevel.m_g_up, curLevel.m_g_down, curLevel.m_velocity, curLevel.m_info.basket.distance, bounce);
	}

	public virtual void setRewindStartPos(v3f pos, GameObject obj, PaperAmin pa, int ballType)
	{
		_rewind_ball.setAppearance(obj, pa, ballType);
		_rewind_ball.setStartPos(pos, curLevel.ballMinScale());
	}

	public virtual object[] startRewind()
	{
		object[] result;
		// The rewind is refused while a throw runs or when no one-shot is left, and the result is
		// then just {false}. Otherwise it uses up the shot, restores the last wind and returns 1f
		// with the last wind values, so callers must check the array length.
		if (_is_throwing || !curLevel.m_has_one_shot)
		{
			result = new object[1] { false };
		}
		else
		{
			curLevel.m_has_one_shot = false;
			curLevel.setWind(curLevel.m_last_wind_accel_rate, curLevel.m_last_active_wind);
			_rewind_ball.activate();
			result = new object[3]
			{
				1f,
				curLevel.m_last_wind_accel_rate,
				curLevel.m_last_active_wind
			};
		}
		return result;
	}

	public virtual bool isThrowing()
	{
		return _is_throwing || (!RuntimeServices.EqualityOperator(_rewind_ball, null) && _rewind_ball.isRunning());
	}

	public virtual void slideBallDown()
	{
		RestartActionsListener restartActionsListener = new RestartActionsListener(this.gameObject);
		// The listener captures the position at this moment, so the ball moves 150 units down from
		// where it is now.
		_slideBallDownAction = new ObjectActions.MoveOffsetAction(0.3f, iTween.EaseType.easeOutQuad, new Vector3(0f, -150f, 0f), restartActionsListener);
	}

	public virtual void replaceBall()
	{
		this.gameObject.transform.position = new Vector3(Level.BALL_START_POS.x, Level.BALL_START_POS.y, Level.BALL_START_POS.z);
		if ((bool)paperAmin_)
		{
			paperAmin_.UpdateFrame(0);
		}
	}

	/// <summary>
	/// This builds a child "test" object with a generated mesh and a convex collider that shares
	/// that mesh.
	/// </summary>
	public virtual void createTestObj(GameObject rootObj)
	{
		GameObject testObj = new GameObject("test");
		testObj.transform.parent = rootObj.transform;
		testObj.transform.localPosition = Vector3.zero;
		MeshFilter meshFilter = (MeshFilter)testObj.AddComponent(typeof(MeshFilter));
		Vector2[] shape = ShapeUnit.generateShape(70, 70, 7);
		meshFilter.mesh = ShapeUnit.createMeshFromShape(50, true, 1, new Vector3(160f, 32f, 0f), shape);
		MeshCollider meshCollider = (MeshCollider)testObj.AddComponent(typeof(MeshCollider));
		meshCollider.sharedMesh = meshFilter.mesh;
		meshCollider.convex = true;
	}

	public virtual void Main()
	{
	}
}
