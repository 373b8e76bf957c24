using System;
using UnityEngine;

/// <summary>
/// Builds and drives the level scene: the level prefab with its basket and cameras, the draggable
/// paper and its rewind double, the level's sounds, the swipe input and what the power-ups do to
/// the scene.
/// </summary>
[Serializable]
public class SceneManager : MonoBehaviour
{
	private static float BIGGER_BASKET = 1.5f;

	private static float BASKET_SCALE_TIME = 0.3f;

	// The wind arrow moves this far from its anchor per unit of wind speed, towards where the wind blows.
	private static float WIND_ARROW_STEP = 10f;

	private GameObject _sceneRoot;

	private GameObject _levelObj;

	private Level _level;

	private Paper _paper;

	private GameObject _rewindObj;

	private v3f _rewindStartPos;

	private BounsActions _bounsActions = new BounsActions();

	private Vector3 _basketScale;

	private Camera _paperCamera;

	private Camera _basketCamera;

	private bool _camerasExchanged;

	private Transform _windArrow;

	private GameObject _magnetEffect;

	private bool _paused;

	private bool _swiping;

	public virtual void InitialScene(Level level)
	{
		_level = level;
		_sceneRoot = new GameObject("scene");
		_levelObj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(level.m_info.scene_prefab, typeof(GameObject)));
		_levelObj.transform.parent = _sceneRoot.transform;

		GameObject basket = _levelObj.transform.Find("basket").gameObject;
		_basketScale = basket.transform.localScale;
		_bounsActions.SetBouns(BounsActions.BA_Basket, basket);
		_bounsActions.CreateActionListener(BounsActions.BA_Basket);
		_paperCamera = (Camera)_levelObj.transform.Find("camera_paper").GetComponent(typeof(Camera));
		_basketCamera = (Camera)_levelObj.transform.Find("camera_basket").GetComponent(typeof(Camera));
		_camerasExchanged = false;
		_windArrow = _levelObj.transform.Find("wind/arrow");

		int objType = ShopStore.readSelect();
		GameObject paperObj = new GameObject("paper");
		paperObj.transform.parent = _sceneRoot.transform;
		_paper = (Paper)paperObj.AddComponent(typeof(Paper));
		_paper.SetObject(level, createObject(objType, paperObj), objType);
		_rewindObj = createObject(objType, _sceneRoot);
		_rewindObj.SetActiveRecursively(false);
		_rewindStartPos = null;

		SoundManager.GetInstance().InitStaticSounds(gameObject);
		SoundManager.GetInstance().InitLevelSound(level, objType, gameObject);

		_paused = false;
		_swiping = false;
		_paper.Restart(new Vector3(Level.BALL_START_POS.x, Level.BALL_START_POS.y, Level.BALL_START_POS.z));
	}

	private GameObject createObject(int objType, GameObject parent)
	{
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(ThrowObjDefs.object_info[objType].prefab, typeof(GameObject)));
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = Vector3.zero;
		return obj;
	}

	/// <summary>
	/// Swipes are read in screen pixels only while a level is played and the store does not pause
	/// the scene; a press starts one only when the paper is ready and nothing is in flight.
	/// </summary>
	public virtual void Update()
	{
		if (_sceneRoot == null || _paused)
			return;
		_bounsActions.Update(Time.deltaTime);
		if (GameManager.GetSingleton().GetGameStatue() != (int)Game_Status.PlayLevel)
			return;

		Vector3 mouse = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			_swiping = _paper.IsReady() && !_paper.isThrowing();
			if (_swiping)
				_level.OnPtrDown(new v2f(mouse.x, mouse.y));
		}
		else if (_swiping && Input.GetMouseButton(0))
		{
			_level.OnPtrMove(new v2f(mouse.x, mouse.y));
		}
		if (_swiping && Input.GetMouseButtonUp(0))
		{
			_swiping = false;
			_paper.StartThrow(new Vector2(mouse.x, mouse.y));
		}
	}

	public virtual Paper GetDragablePaper()
	{
		return _paper;
	}

	private UIInGameWnd getInGameWnd()
	{
		return UIManager.GetInstance().GetWindowClass(UIWndConfigs.In_Game_Window, typeof(UIInGameWnd)) as UIInGameWnd;
	}

	/// <summary>
	/// The throw spends the power-ups bought for it; only the bigger basket lasts until the new turn.
	/// </summary>
	public virtual void OnStartFlight()
	{
		UIInGameWnd wnd = getInGameWnd();
		if (wnd != null)
			wnd.CancelPerfectSwipe();
		PowerupDef.m_cheat_swipe_active(false);
		PowerupDef.m_magnet_active(false);
		PowerupDef.m_multiplier_boost_active(false);
		PowerupDef.UpdatePowerupStatus(PowerupDef.Powerup_Type.rewind, false);
		PowerupDef.UpdatePowerupStatus(PowerupDef.Powerup_Type.off_switch, false);
		if (_magnetEffect != null)
		{
			UnityEngine.Object.Destroy(_magnetEffect);
			_magnetEffect = null;
		}
	}

	/// <summary>
	/// From half flight the paper is behind the basket's front, so the basket camera draws over it.
	/// </summary>
	public virtual void ExchangeCamereOrder()
	{
		float depth = _paperCamera.depth;
		_paperCamera.depth = _basketCamera.depth;
		_basketCamera.depth = depth;
		_camerasExchanged = !_camerasExchanged;
	}

	public virtual void OnEndFlight(bool bounce)
	{
		_paper.setRewindBall(bounce);
	}

	public virtual void setRewindStartPos(v3f pos)
	{
		_rewindStartPos = pos;
		_paper.setRewindStartPos(pos, _rewindObj, (PaperAmin)_rewindObj.GetComponent(typeof(PaperAmin)), _paper.GetObjectType());
	}

	public virtual void DestroyPaper(v3f pos)
	{
		_paper.EnableRenderer(false);
	}

	public virtual void CheckWaterSplash(v3f pos)
	{
		if (!_level.m_info.has_water)
			return;
		GameObject splash = (GameObject)UnityEngine.Object.Instantiate(_levelObj.transform.Find("water_splash").gameObject);
		splash.transform.parent = _sceneRoot.transform;
		splash.transform.position = new Vector3(pos.x, pos.y, pos.z);
		splash.SetActiveRecursively(true);
		AminationAlpha fade = (AminationAlpha)splash.GetComponent(typeof(AminationAlpha));
		fade.ac_Obj.animation.Play();
		UnityEngine.Object.Destroy(splash, fade.ac_Obj.animation.clip.length);
	}

	/// <summary>
	/// A new turn: the cameras go back to their order and a bigger basket to its own size.
	/// </summary>
	public virtual void ResetDefaultBasket()
	{
		if (_camerasExchanged)
			ExchangeCamereOrder();
		PowerupDef.m_bigger_basket_active(false);
		if (_level.m_defaultBasket != 1)
		{
			_level.UpdateDefaultBasket(1);
			scaleBasket(_basketScale);
		}
	}

	private void scaleBasket(Vector3 scale)
	{
		GameObject basket = _bounsActions.GetBouns(BounsActions.BA_Basket);
		_bounsActions.AddBounsAction(BounsActions.BA_Basket, new ObjectActions.ScaleAction(BASKET_SCALE_TIME, iTween.EaseType.easeOutQuad, basket.transform.localScale, scale, _bounsActions.GetActionListener(BounsActions.BA_Basket)));
	}

	/// <summary>
	/// Wind direction 0 carries the paper to the right (Level adds a positive drift), 1 to the left.
	/// </summary>
	public virtual void SetWindSpeed(int dir, float speed)
	{
		float drift = (dir == 0) ? speed : -speed;
		_windArrow.localPosition = new Vector3(drift * WIND_ARROW_STEP, 0f, 0f);
		_windArrow.localScale = new Vector3((dir == 0) ? 1f : -1f, 1f, 1f);
	}

	public virtual void ChangePaperObject(int itemId)
	{
		_paper.SetObject(createObject(itemId, _paper.gameObject), itemId);
		UnityEngine.Object.Destroy(_rewindObj);
		_rewindObj = createObject(itemId, _sceneRoot);
		_rewindObj.SetActiveRecursively(false);
		if (_rewindStartPos != null)
			setRewindStartPos(_rewindStartPos);
		SoundManager.GetInstance().ChangeObjectHitSound(itemId);
	}

	/// <summary>
	/// Charges the power-up's price (the multiplier's by the level's current tier), then applies it
	/// to the next toss.
	/// </summary>
	public virtual void ActivateBonus(PowerupDef.Powerup_Type type)
	{
		int levelId = _level.L_ID;
		int multiplierScore = Scores.readMultiplierScore(levelId);
		int tier = System.Convert.ToInt32(((System.Array)UIWndConfigs.MultiplierFromScore(multiplierScore)).GetValue(0));
		int price = (type == PowerupDef.Powerup_Type.multiplier) ? PowerupDef.MULTIPLIER_COST[tier] : (int)PowerupDef.Power_Up[type];
		Scores.savePoints(Scores.readPoints() - price, 0);

		if (type == PowerupDef.Powerup_Type.bigger_basket)
		{
			_level.UpdateDefaultBasket(BIGGER_BASKET);
			scaleBasket(_basketScale * BIGGER_BASKET);
		}
		else if (type == PowerupDef.Powerup_Type.cheat_sheet)
		{
			UIInGameWnd wnd = getInGameWnd();
			if (wnd != null)
				wnd.ShowPerfectSwipe();
		}
		else if (type == PowerupDef.Powerup_Type.magnet)
		{
			_level.m_magnet_active = true;
			_magnetEffect = (GameObject)UnityEngine.Object.Instantiate(Resources.Load((string)PowerupDef.Power_Up_Effect[type], typeof(GameObject)));
			_magnetEffect.transform.parent = _sceneRoot.transform;
			_magnetEffect.transform.position = _bounsActions.GetBouns(BounsActions.BA_Basket).transform.position;
		}
		else if (type == PowerupDef.Powerup_Type.multiplier)
		{
			_bounsActions.BoostMultiplier(levelId, multiplierScore, tier);
		}
		else if (type == PowerupDef.Powerup_Type.rewind)
		{
			object[] wind = _paper.startRewind();
			if (wind.Length == 3)
				SetWindSpeed(System.Convert.ToInt32(wind[2]), System.Convert.ToSingle(wind[1]));
		}
		else if (type == PowerupDef.Powerup_Type.off_switch)
		{
			_level.SetWindSpeed(0);
			SetWindSpeed(_level.m_active_wind, 0);
		}
	}

	/// <summary>
	/// The store's pause: no input, and the paper, which drives the level, stands still.
	/// </summary>
	public virtual void PauseScene()
	{
		_paused = true;
		_swiping = false;
		_paper.enabled = false;
	}

	public virtual void ResumeScene()
	{
		_paused = false;
		_paper.enabled = true;
	}

	public virtual void DestroyScene()
	{
		if (_sceneRoot != null)
			UnityEngine.Object.Destroy(_sceneRoot);
		_sceneRoot = null;
		_levelObj = null;
		_paper = null;
		_rewindObj = null;
		_magnetEffect = null;
		_bounsActions.Clear();
		SoundManager.GetInstance().RemoveDymanicSounds();
	}
}
