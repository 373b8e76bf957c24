/*
 * Runs the in-game HUD: current and best score, a multiplier bar whose fill comes from a scale
 * action's y value, a "+N" popup for each scoring shot, a paper-points counter with a bouncing,
 * resizing background, a flashing dotted aiming path, and effects, bursts and shockwaves for each
 * multiplier level. SetCurScore is the main entry. It advances the streak counter
 * m_multiplier_score, gets the level and fill from UIWndConfigs.MultiplierFromScore, queues bar
 * and popup actions, and saves points and streak through Scores. Update ticks all of these action
 * queues. While the store pause is on, only the popup and points animations keep running. Start
 * builds the dot path once, and OnEnable rebuilds every other state from saved scores each time
 * the window is shown.
 */
using UnityEngine;

 [System.Serializable]
 public class UIInGameWnd : MonoBehaviour{
	/// <summary>
	/// Label for the running score. updateScoreValue writes it, and OnEnable moves its x position
	/// per language.
	/// </summary>
	public UILabel _cur_score;
	/// <summary>
	/// Label for the best score. SetBestScore writes it, and OnEnable moves its x position per
	/// language.
	/// </summary>
	public UILabel _bese_score;
	
	/// <summary>
	/// Panel whose clipRange.y updateColorBarProgress shifts to show the filled part of the bar.
	/// </summary>
	public UIPanel _color_bar_view;
	/// <summary>
	/// Indexed by multiplier level. changeColorBarTexture enables only the entry matching the level
	/// here and in _color_balls, so _color_balls must be at least as long as _color_bars.
	/// </summary>
	public UISprite[] _color_bars;
	public UISprite[] _color_balls;
	
	public UILabel _popupScore;
	
	public GameObject _pointsRoot;
	public UISprite _pointsBG;
	public UILabel _paperPoints;
	
	/// <summary>
	/// Idle animation on the store button. It is switched off while the store pause is active and
	/// reset in OnEnable.
	/// </summary>
	public TweenScale _storeBtnAmin;
	public UISlicedSprite _storeBGMark;
	
	/// <summary>
	/// Template dot. initFingerPath positions it and clones it into a 13-sprite path whose common
	/// parent is rotated to aim.
	/// </summary>
	public UISprite _path_dot;
	
	/// <summary>
	/// Effect objects indexed by multiplier level. showMultiplierEffect activates only the one
	/// whose index equals the current level.
	/// </summary>
	public GameObject[] _multiplier_Effects;
	/// <summary>
	/// Element 0 is shown at level 3, and elements 1 and 2 at level 4, so this needs at least three
	/// entries.
	/// </summary>
	public GameObject[] _multiplier_EffectBurst;
	/// <summary>
	/// Through the lookup table built in initMultiplierTweenerArray, _3, _4 and _5 are found at
	/// indices 2, 3 and 4, that is, at those multiplier levels.
	/// </summary>
	public UITweener[] _multiplier_Efeect_Tweener_3;
	public UITweener[] _multiplier_Efeect_Tweener_4;
	public UITweener[] _multiplier_Efeect_Tweener_5;
	
	/// <summary>
	/// Indexed by the level being left. activeMultiplierShockwave shows the entry for the previous
	/// multiplier.
	/// </summary>
	public GameObject[] _multiplier_Shockwaves;
	/// <summary>
	/// These sets sit at indices 0 to 4 of the shockwave lookup table, so _1_2 plays when leaving
	/// level 0.
	/// </summary>
	public UITweener[] _multiplier_Shockwave_Tweener_1_2;
	public UITweener[] _multiplier_Shockwave_Tweener_2_3;
	public UITweener[] _multiplier_Shockwave_Tweener_3_4;
	public UITweener[] _multiplier_Shockwave_Tweener_4_5;
	public UITweener[] _multiplier_Shockwave_Tweener_5_6;
	/// <summary>
	/// Public, but replaced at runtime with a 1.05 s timer that hides the shown shockwave.
	/// updateMultiplierCir ticks it.
	/// </summary>
	public ObjectActions.LuaAction _shockwave_Auto_DestroyAction;
	
	public UISprite[] _multiplier_Arts;
	
	// Eng and Chn elements
	public UILabel[] en_elems;
	public UISprite[] cn_elems;
	////////////
	
	private int m_multiplier;
	/// <summary>
	/// Streak counter. It grows by one per scoring shot, returns to 0 on a miss, and is saved per
	/// level.
	/// </summary>
	private int m_multiplier_score;
	/// <summary>
	/// Queue of bar ScaleActions. Only the y of its result is used, as a fill fraction.
	/// </summary>
	private ObjectActions.SequenceAction _colorScaleActions = new ObjectActions.SequenceAction();
	
	/// <summary>
	/// Fill maps to clip offset as -69 - (1 - fill) * 74. For example, fill 0 gives -143, 0.5 gives
	/// -106 and 1 gives -69.
	/// </summary>
	private float _color_bar_view_default_offsetY = -69.0F;
	private float _color_bar_view_default_height = 74.0F;
	/// <summary>
	/// Last fill value shown. New scale actions start from it, so the bar never jumps back before
	/// animating.
	/// </summary>
	private float _color_bar_scaleY;
	private iTween.EaseType _color_bar_actionType = iTween.EaseType.easeOutQuad;
	
	/// <summary>
	/// Subtracted from the basket's x to place the popup. A basket at x = 400 puts the popup at
	/// 240.
	/// </summary>
	private float _popup_score_default_offsetX = 160.0F;
	private Vector3 _popup_score_default_scale = new Vector3(0.25f, 0.25f, 1.0f);
	/// <summary>
	/// The popup's three stage actions. updatePopupScore advances them each frame through
	/// ObjectActions.IteratorActionArray.
	/// </summary>
	private UnityScript.Lang.Array _popup_score_actions = new UnityScript.Lang.Array();
	private PopupScoreActionsListener _popup_score_act_listener;
	/// <summary>
	/// 2-second DestroyAction on the popup listener, made anew for each popup.
	/// </summary>
	private ObjectActions.DestroyAction _popup_score_stop_action;
	/// <summary>
	/// Delayed trigger for showBouncePapers. It is set by showPopupScore with a 1.2 s delay and by
	/// UpddatePaperPoinsImme with almost no delay.
	/// </summary>
	private ObjectActions.LuaAction _bounce_points_action;
	
	/// <summary>
	/// Points value the label currently shows. showBouncePapers and Resume compare it with
	/// Scores.readPoints to decide whether to count or resize.
	/// </summary>
	private float _displayed_points;
	private float _points_font_default_size = 28.0F;
	private UnityScript.Lang.Array _paper_points_actions = new UnityScript.Lang.Array();
	private PaperPointsActionsListener _paper_points_act_listener;
	
	private UnityScript.Lang.Array _points_holder_actions = new UnityScript.Lang.Array();
	private PointsHolderActionsListener _paper_holder_act_listener;
	/// <summary>
	/// Padding added to the text width when the points background is sized.
	/// </summary>
	private float _paper_bg_width_extend = 15.0F;
	
	/// <summary>
	/// Set by onClickStore and cleared by Resume. While set, Update skips the bar, the flash line
	/// and the burst rotation, and the store and menu clicks are ignored.
	/// </summary>
	private bool _windowPaused;
	
	/// <summary>
	/// One-shot action ticked in LateUpdate. OnEnable creates it to fade the banner ad in through
	/// GetMI after 0.2 s.
	/// </summary>
	private ObjectActions.LuaAction _banner_alpha_action;
	
	private float _dot_path_default_size;
	/// <summary>
	/// Holds 13 UISprites. Index 0 is _path_dot itself and index 12 is the larger end dot.
	/// </summary>
	private UnityScript.Lang.Array _dot_path_array;
	private ObjectActions.LoopAction _flash_line;
	/// <summary>
	/// While true, updateFlashLine does not advance the flash loop. Only ShowPerfectSwipe clears
	/// it.
	/// </summary>
	private bool _hidden_recursive = true;
	/// <summary>
	/// Scales the wind speed used for aiming the path in ShowPerfectSwipe.
	/// </summary>
	private float FINGER_PATH_COMPENSATION_FACTOR = 1.03f;
	
	////////////////////////////////////////////
	enum Multiplier_Effect_Burst_Type
    {
		None,
		Burst_3,
        Burst_4 
    }
	private Multiplier_Effect_Burst_Type _burstType = Multiplier_Effect_Burst_Type.None;
	/// <summary>
	/// Rotation rates multiplied by the frame delta. The opposite signs on the two Burst_4 objects
	/// turn them in opposite directions.
	/// </summary>
	private float _burst3speed = -0.15F;
	private float _burst4speed_1 = 0.15F;
	private float _burst4speed_2 = -0.1F;
	/// <summary>
	/// Lookup tables indexed by multiplier, holding a UITweener[] or null. Both are built once in
	/// initMultiplierTweenerArray.
	/// </summary>
	private UnityScript.Lang.Array _multiplier_Efeect_Tweeners;
	private UnityScript.Lang.Array _multiplier_Shockwave_Tweeners;
	
	/// <summary>
	/// Scratch vector for the bar action result.
	/// </summary>
	private Vector3 _dumyVector3 = Vector3.zero;
	
	///////////////////////////////////////////
	
	private class Callable : Boo.Lang.ICallable
	{
		private readonly System.Action<object[]> _body;
		
		public Callable(System.Action<object[]> body)
		{
			_body = body;
		}
		
		public object Call(object[] args)
		{
			_body(args);
			return null;
		}
	}
	
	/// <summary>
	/// Start runs once, so the dot clones are made a single time even if the window is enabled
	/// again.
	/// </summary>
	public virtual void  Start (){
		initFingerPath();
	}
	
	/// <summary>
	/// The popup and points queues are ticked before the pause check, so a count-up started before
	/// the store opened still completes.
	/// </summary>
	public virtual void  Update (){
		updatePopupScore();
		updateBouncePoints();
		
		if(_windowPaused)
			return;
		
		updateColorBarScale();
		updateFlashLine();
		updateMultiplierCir(Time.deltaTime);
	}
	
	
	public virtual void LateUpdate()
	{
		if(_banner_alpha_action!=null && !_banner_alpha_action.isDone())
			_banner_alpha_action.update(Time.deltaTime);
	}
	
	
	public virtual void  OnEnable (){
		// Reset first, then overwritten with the restored fill inside resetScore.
		_color_bar_scaleY = 0;
		
		// Shows only the labels and sprites of the active language.
		UIWndConfigs.EnalbeGameObjects(en_elems, UIWndConfigs.CurLanguage==UI_Language.English);
		UIWndConfigs.EnalbeGameObjects(cn_elems, UIWndConfigs.CurLanguage == UI_Language.Chinese);
		
		Vector3 position = Vector3.zero;
		// Moves both score labels to x positions that depend on the language.
		if(UIWndConfigs.CurLanguage == UI_Language.English)
		{
			position = _bese_score.transform.localPosition;
			position.x = -115f;
			_bese_score.transform.localPosition = position;
			position = _cur_score.transform.localPosition;
			position.x = -100f;
			_cur_score.transform.localPosition = position;
		}
		else
		{
			position = _bese_score.transform.localPosition;
			position.x = -91f;
			_bese_score.transform.localPosition = position;
			position = _cur_score.transform.localPosition;
			position.x = -91f;
			_cur_score.transform.localPosition = position;
		}
		
		// Must run before showMultiplier, which resetScore calls and which indexes
		// _multiplier_Efeect_Tweeners.
		initMultiplierTweenerArray();
		
		// Shows the saved total at once, and the true flag sizes the background to it directly
		// without animation.
		_displayed_points = Scores.readPoints();
		updatePointText(_displayed_points.ToString(), true);
		
		int level = GameManager.GetSingleton().GetCurLevelId();
		// Restores the saved score and streak for this level, which sets the bar without
		// animation.
		resetScore(Scores.readCurrent(level), Scores.readMultiplierScore(level));
		SetBestScore(Scores.readBest(level));

		_popupScore.enabled = false;
		// The listeners are built once and kept across enables, while their action queues are
		// cleared each time.
		if(_popup_score_act_listener == null)
			_popup_score_act_listener = new PopupScoreActionsListener(_popupScore);
		_popup_score_actions.Clear();
		_popup_score_stop_action = null;
		
		_paper_points_actions.Clear();
		_bounce_points_action = null;
		if(_paper_points_act_listener == null)
			_paper_points_act_listener = new PaperPointsActionsListener(_pointsRoot);
		
		_points_holder_actions.Clear();
		if(_paper_holder_act_listener == null)
			_paper_holder_act_listener = new PointsHolderActionsListener(_pointsBG);
		
		// Returns the store button to its animated, unscaled idle state and hides the store mark.
		_storeBtnAmin.enabled = true;
		_storeBtnAmin.Reset();
		_storeBtnAmin.transform.localScale = Vector3.one;
		_storeBGMark.enabled = false;
		
		_windowPaused = false;
		
		// The callback runs when the 0.2 s action completes in LateUpdate.
		_banner_alpha_action = new ObjectActions.LuaAction(0.2f, new Callable(args => {
			GameManager.GetSingleton().GetMI().changeBannerAdAlpha(0.0f, 1.0f, UIWndConfigs.Banner_Alpha_Anim_Duration);
		}));
		GameManager.GetSingleton().GetMI().disableFullscreenAd();
		
		// Hides the aiming path and rewinds its flash loop.
		CancelPerfectSwipe();
		
		showMultiplier(m_multiplier);
		// Hides any shockwave left visible from a previous session.
		hideMultiplierShockwave();
		
		SoundManager.GetInstance().PlaySound(SoundConfig.SN_Screen_BG);
	}
	
	/// <summary>
	/// Sets score, level and bar fill directly from saved values. MultiplierFromScore returns level
	/// at index 0 and fill fraction at index 1.
	/// </summary>
	private void resetScore(int score, int mulScore){
		updateScoreValue(score);
		m_multiplier_score = mulScore;
		UnityScript.Lang.Array multiplier_info = (UnityScript.Lang.Array)(System.Array)multiplierFromScore();
		m_multiplier = System.Convert.ToInt32(multiplier_info[0]);
		float percentage = System.Convert.ToSingle(multiplier_info[1]);
		
		changeColorBarTexture( m_multiplier );
		updateColorBarProgress( percentage );
		_color_bar_scaleY = percentage;
		showMultiplier(m_multiplier);
	}
	
	/// <summary>
	/// A score of 0 means the streak broke. Any other value counts as one more scoring shot,
	/// whatever its amount.
	/// </summary>
	public virtual void  SetCurScore ( int score  ){
		updateScoreValue(score);

		// Drops unfinished bar animations. New ones start from _color_bar_scaleY, wherever the bar
		// stopped.
		_colorScaleActions.clearActions();
		
		// Kept to choose the shockwave and sound after the level changes.
		int prev_multiplier = m_multiplier;
		
		UnityScript.Lang.Array multiplier_info = null;
		
		if(score == 0){		// lost score
			if (m_multiplier != 0)
				changeColorBarTexture(0); // back to gray
			
			m_multiplier = 0;
			// With a streak of 0 there is nothing to drain, so no animation is queued.
			if (m_multiplier_score!=0)
				_colorScaleActions.addAction( new ObjectActions.ScaleAction(0.333f, _color_bar_actionType, new Vector3(1.0f, _color_bar_scaleY, 1.0f), new Vector3(1.0f,0.0f,1.0f)) );
			
			if(prev_multiplier>0)
				SoundManager.GetInstance().PlaySound(SoundConfig.SN_UI_multiplier_lost);
			
			m_multiplier_score = 0;
		}
		else{
			// The multiplier is derived from the streak counter. multiplier_info[0] is the level
			// and multiplier_info[1] is the fill fraction within it.
			m_multiplier_score++;
			multiplier_info = (UnityScript.Lang.Array)(System.Array)multiplierFromScore();
			int reached_multiplier = System.Convert.ToInt32(multiplier_info[0]);
			float progress = System.Convert.ToSingle(multiplier_info[ 1 ]);
			
			// On a level change the bar fills to 1. Unless the new level is the last index of
			// MULTIPLIERS, it then empties to 0 for the next level.
			if(m_multiplier != reached_multiplier){
				changeColorBarTexture(reached_multiplier);
				_colorScaleActions.addAction( new ObjectActions.ScaleAction(0.333f, _color_bar_actionType, new Vector3(1.0f, _color_bar_scaleY, 1.0f), new Vector3(1.0f, 1.0f, 1.0f)) );
				
				if(reached_multiplier < UIWndConfigs.MULTIPLIERS.Length-1 )
					_colorScaleActions.addAction( new ObjectActions.ScaleAction(0.333f, _color_bar_actionType, new Vector3(1.0f, 1.0f, 1.0f), new Vector3(1.0f, 0.0f, 1.0f)) );
			}
			else{
				// Within the same level, the bar grows from its current fill to the new progress,
				// unless the level is already MULTIPLIER_MAX.
				if( m_multiplier < UIWndConfigs.MULTIPLIER_MAX )
					_colorScaleActions.addAction( new ObjectActions.ScaleAction(0.333f, _color_bar_actionType, new Vector3(1.0f, _color_bar_scaleY, 1.0f), new Vector3(1.0f, progress, 1.0f)) );
			}
		
			
			Level level = GameManager.GetSingleton().GetCurLevel();
			
			//-----score Animation-------
			int new_multiplier = Mathf.Min(UIWndConfigs.MULTIPLIERS.Length, m_multiplier+1);
			int pointsCount = level.m_info.shot_points * new_multiplier;
			
			// Saves the new total along with the amount gained.
			Scores.savePoints(Scores.readPoints() + pointsCount, pointsCount);
			
			v3f basket_pos = level.m_info.basket.pos;

			// The popup is coloured by the level before this shot, since m_multiplier is updated
			// only afterwards.
			showPopupScore( new Vector3( basket_pos.x - _popup_score_default_offsetX,  basket_pos.y, 1.0f), m_multiplier, "+" + pointsCount );
			//--------------------------

			m_multiplier = reached_multiplier;
			if(m_multiplier != prev_multiplier){
				// The shockwave is indexed by the level just left.
				activeMultiplierShockwave(prev_multiplier);
				if(m_multiplier == UIWndConfigs.MULTIPLIER_MAX)
					SoundManager.GetInstance().PlaySound(SoundConfig.SN_UI_multiplier_maxout);
				else
					SoundManager.GetInstance().PlaySound(SoundConfig.SN_UI_multiplier_gained);
			}
		}

		// Runs on both paths, so effects and the saved streak always match m_multiplier after
		// every call.
		showMultiplier(m_multiplier);
		Scores.saveMultiplierScore(m_multiplier_score, GameManager.GetSingleton().GetCurLevelId());
	}
	
	public virtual void  SetBestScore ( int  score  )
	{
		// Unity's object bool check skips the write when the label is missing or destroyed.
		if ( _bese_score )
			_bese_score.text = string.Format("{0}", score);
	}
	

	
	private void updateScoreValue(int score)
	{
		if(_cur_score)
			_cur_score.text = string.Format("{0}", score);
	}
	
	/// <summary>
	/// Returns object, and callers cast it to a UnityScript Array holding [level, fill].
	/// </summary>
	private object multiplierFromScore()
	{
		return UIWndConfigs.MultiplierFromScore(m_multiplier_score);
	}
	
	/// <summary>
	/// Sets level and streak directly, without awarding points or saving. The sound and shockwave
	/// play even if the level does not change.
	/// </summary>
	public virtual void BoostMultiplier(int multiplier_score, int multiplier)
	{
		int old_mul = m_multiplier;
		m_multiplier_score = multiplier_score;
		m_multiplier = multiplier;
		
		transitionMultiplier(m_multiplier, old_mul);

		showMultiplier(m_multiplier);
		activeMultiplierShockwave(old_mul);
		
		if(multiplier == UIWndConfigs.MULTIPLIER_MAX)
			SoundManager.GetInstance().PlaySound(SoundConfig.SN_UI_multiplier_maxout);
		else
			SoundManager.GetInstance().PlaySound(SoundConfig.SN_UI_multiplier_gained);
	}
	
	/// <summary>
	/// Fills the bar to full, then empties it for the next level unless new_multiplier is
	/// MULTIPLIER_MAX.
	/// </summary>
	private void transitionMultiplier(int new_multiplier, int old_multiplier)
	{
		_colorScaleActions.clearActions();

		changeColorBarTexture(new_multiplier);
		
		_colorScaleActions.addAction( new ObjectActions.ScaleAction(0.333f, _color_bar_actionType, new Vector3(1.0f, _color_bar_scaleY, 1.0f), new Vector3(1.0f,1.0f,1.0f)) );
			
		if(new_multiplier < UIWndConfigs.MULTIPLIER_MAX)
			_colorScaleActions.addAction( new ObjectActions.ScaleAction(0.333f, _color_bar_actionType, new Vector3(1.0f, 1.0f, 1.0f), new Vector3(1.0f, 0.0f, 1.0f)) );

	}
	
	
	
	/// <summary>
	/// Enables only the bar and ball at idx. An idx outside the arrays, such as -1, leaves all of
	/// them disabled.
	/// </summary>
	private void changeColorBarTexture(int idx){
		
		for(int i=0; i<_color_bars.Length; ++i){
			bool enabled = idx == i;
			_color_bars[i].enabled = enabled;
			_color_balls[i].enabled = enabled;
		}
	}
	
	/// <summary>
	/// Shifts only the clip region's y. The worked values are in the field comment for
	/// _color_bar_view_default_offsetY.
	/// </summary>
	private void updateColorBarProgress(float progress){		
		float offset = _color_bar_view_default_offsetY - (1-progress) * _color_bar_view_default_height;
		var clipRange = _color_bar_view.clipRange;
		clipRange.y = offset;
		_color_bar_view.clipRange = clipRange;
	}
	
	/// <summary>
	/// Advances the queued scale actions and uses the result's y as both the visible fill and the
	/// next start point.
	/// </summary>
	private void updateColorBarScale(){
		if(!_colorScaleActions.isDone() ){
			_colorScaleActions.update(Time.deltaTime);
			_dumyVector3 = (Vector3)_colorScaleActions.result();
			updateColorBarProgress(_dumyVector3.y);
			_color_bar_scaleY = _dumyVector3.y;
		}
	}
	
	
	
	/// <summary>
	/// Returns a fixed colour for levels 1 to 5. Every other value, including 0, falls through to
	/// the default.
	/// </summary>
	private Color getScoreColor(int multiplier){
		
		switch( multiplier ){
			case 1: return new Color(32/255.0f, 163/255.0f, 245/255.0f, 1.0f);
			case 2: return new Color(32/255.0f, 245/255.0f, 39/255.0f, 1.0f);
			case 3: return new Color(245/255.0f, 216/255.0f, 32/255.0f, 1.0f);
			case 4: return new Color(245/255.0f, 138/255.0f, 32/255.0f, 1.0f);
			case 5: return new Color(245/255.0f, 60/255.0f, 32/255.0f, 1.0f);
			default: return new Color(130/255.0f, 130/255.0f, 130/255.0f, 1.0f);
		}
	}
	
	private void showPopupScore(Vector3 pos, int multiplier, string text)
	{
		_popupScore.enabled = true;
		_popupScore.color = getScoreColor(multiplier);
		_popupScore.text = text;
		_popupScore.gameObject.transform.localPosition = pos;
		// The label starts at the default scale times Popup_Score_Default_Size, while the first
		// scale action begins from the unmultiplied default.
		Vector3 _scale = _popup_score_default_scale;
		_scale.x *= UIWndConfigs.Popup_Score_Default_Size;
		_scale.y *= UIWndConfigs.Popup_Score_Default_Size;
		_popupScore.gameObject.transform.localScale = _scale;
		
		_popup_score_actions.Clear();
		
		// Stage one groups a 0.2 s scale to full size with an 80-unit rise.
		ObjectActions.SplitAction split1 = new ObjectActions.SplitAction();
		split1.addAction(new ObjectActions.ScaleAction(0.2f, iTween.EaseType.easeOutQuad, _popup_score_default_scale, new Vector3(1.0f, 1.0f, 1.0f), _popup_score_act_listener));
		split1.addAction(new ObjectActions.MoveOffsetAction(0.25f, iTween.EaseType.easeOutQuad, new Vector3(0.0f, 80.0f, 0.0f), _popup_score_act_listener));
		
		// Stage two dips the label 5 units, then holds for 0.4 s.
		ObjectActions.SequenceAction seq2 = new ObjectActions.SequenceAction();
		seq2.addAction(new ObjectActions.MoveOffsetAction(0.05f, iTween.EaseType.easeOutQuad, new Vector3(0.0f, -5.0f, 0.0f), _popup_score_act_listener));
		seq2.addAction(new ObjectActions.SleepAction(0.4f));
		
		ObjectActions.SequenceAction seq3 = new ObjectActions.SequenceAction();
		seq3.addAction(new ObjectActions.AlphaAction(0.5f, iTween.EaseType.easeOutQuad, 0.0f, 1.0f, _popup_score_act_listener));
		seq3.addAction(new ObjectActions.AlphaAction(0.4f, iTween.EaseType.easeOutQuad, 1.0f, 0.0f, _popup_score_act_listener));
		
		ObjectActions.SequenceAction seq4 = new ObjectActions.SequenceAction();
		seq4.addAction(new ObjectActions.ScaleAction(0.5f, iTween.EaseType.easeOutQuad, new Vector3(1.0f, 1.0f, 1.0f), new Vector3(0.8f, 0.8f, 1.0f), _popup_score_act_listener));
		seq4.addAction(new ObjectActions.ScaleAction(0.4f, iTween.EaseType.easeOutQuad, new Vector3(0.8f, 0.8f, 1.0f), new Vector3(0.2f, 0.2f, 1.0f), _popup_score_act_listener));
		
		// Stage three combines a fade in then out, a shrink from 1 to 0.2, and a 0.9 s move from
		// 75 above pos to the fixed point (130, 434).
		ObjectActions.SplitAction split5 = new ObjectActions.SplitAction();
		split5.addAction(seq3);
		split5.addAction(seq4);
		split5.addAction(new ObjectActions.MoveAction(0.9f, iTween.EaseType.easeOutQuad, pos + new Vector3(0.0f, 75.0f, 0.0f), new Vector3(130.0f, 434.0f, 1.0f), _popup_score_act_listener));
		
		_popup_score_actions.Add( split1 );
		_popup_score_actions.Add( seq2 );
		_popup_score_actions.Add( split5 );
		
		_popup_score_stop_action = new ObjectActions.DestroyAction(2.0f, _popup_score_act_listener );
		
		// Any pending points bounce is dropped and rescheduled 1.2 s later, so rapid shots result
		// in one count-up.
		_paper_points_actions.Clear();
		_bounce_points_action = new ObjectActions.LuaAction(1.2f, new Callable(args => {
			showBouncePapers();
		}));
	}
	
	/// <summary>
	/// Bounces the points root from 1 to 1.4 and back over 0.3 s, updates the number, then queues a
	/// background resize.
	/// </summary>
	private void showBouncePapers()
	{
		ObjectActions.SplitAction _actions = new ObjectActions.SplitAction();

		ObjectActions.SequenceAction _bounce = new ObjectActions.SequenceAction();
		_bounce.addAction(new ObjectActions.ScaleAction(0.15f, iTween.EaseType.easeOutQuad, Vector3.one, new Vector3(1.4f, 1.4f, 1.0f), _paper_points_act_listener));
		_bounce.addAction(new ObjectActions.ScaleAction(0.15f, iTween.EaseType.easeOutQuad, new Vector3(1.4f, 1.4f, 1.0f), new Vector3(1.0f, 1.0f, 1.0f), _paper_points_act_listener));
		_actions.addAction(_bounce);
		
	
		float prev = _displayed_points;
		// Reads the saved total, so every point saved since the last count is included.
		int now = Scores.readPoints();
		
		_displayed_points = now;
		
		// A change of at most 1 is set at once. Larger changes count up over 0.3 s.
		if ( Mathf.Abs( prev - now ) <= 1 )
		{
			_actions.addAction(new ObjectActions.LuaAction(0.0001f, new Callable(args => {
				updatePointText(now.ToString(), false);
			})));
		}else
		{
			_actions.addAction(new ObjectActions.LuaAlphaAction(0.3f, iTween.EaseType.easeOutQuad, new Callable(args => {
				float alpha = System.Convert.ToSingle(args[0]);
				// Linear blend, floored. With prev 100, now 130 and alpha 0.5, the label shows
				// 115.
				float value = prev * (1.0f - alpha) + now * alpha;
				updatePointText(Mathf.FloorToInt(value).ToString(), false);
			})));
		}
		
		
		_paper_points_actions.Add(_actions);
		// Queued after the bounce and count, so the background is resized to fit the new text.
		_paper_points_actions.Add(new ObjectActions.LuaAction(0.0001f, new Callable(args => {
				updatePointsHolder(0.25f);
		})));
	}
	
	/// <summary>
	/// Same as the popup path, but the bounce starts almost at once.
	/// </summary>
	public virtual void  UpddatePaperPoinsImme (){
		_paper_points_actions.Clear();
		_bounce_points_action = new ObjectActions.LuaAction(0.0001f, new Callable(args => {
			showBouncePapers();
		}));
	}
	
	/// <summary>
	/// Animates the background x scale from its current value to the text width over time. Widths
	/// are divided by the sprite's inner width: text 40 with scale 1 and padding 15 gives 55, and
	/// inner width 20 gives 2.75.
	/// </summary>
	private void updatePointsHolder(float time) {
		_points_holder_actions.Clear();
		float _size = _paperPoints.font.pixelSize;
		float _width = _paperPoints.relativeSize.x * _paperPoints.cachedTransform.localScale.x + _paper_bg_width_extend;
		float _srcWidth = _pointsBG.GetAtlasSprite().inner.width;
		float _srcScale = _pointsBG.transform.localScale.x / _srcWidth;
		float _dstScale = _width / _srcWidth;
		
		_points_holder_actions.Add( new ObjectActions.ScaleAction(time, iTween.EaseType.easeOutQuad, new Vector3(_srcScale, 1.0f, 1.0f), new Vector3(_dstScale, 1.0f, 1.0f), _paper_holder_act_listener) );
	}
	
	private void updatePointText(string text, bool updateSize) {
		_paperPoints.text = text;
		// Sets the background x scale to the text width plus padding at once, with no animation.
		if(updateSize) {
			float _size = _paperPoints.font.pixelSize;
			Vector3 _scale = _pointsBG.transform.localScale;
			_scale.x = _paperPoints.relativeSize.x * _paperPoints.cachedTransform.localScale.x + _paper_bg_width_extend;
			_pointsBG.transform.localScale = _scale;
		}
	}
	
	
	private void updatePopupScore() {
		
		ObjectActions.IteratorActionArray(_popup_score_actions, Time.deltaTime);
		
		if(_popup_score_stop_action != null)
			_popup_score_stop_action.update(Time.deltaTime);
		
	}
	
	/// <summary>
	/// The delayed trigger is ticked first, so the actions it adds are advanced from the same
	/// frame.
	/// </summary>
	private void updateBouncePoints() {
		if(_bounce_points_action != null)
			_bounce_points_action.update(Time.deltaTime);
		
		ObjectActions.IteratorActionArray(_paper_points_actions, Time.deltaTime);
		ObjectActions.IteratorActionArray(_points_holder_actions, Time.deltaTime);
	}
	
	
	/// <summary>
	/// Dot 0 sits at y 90. Clones 1 to 11 sit at 70 + 20 * (i + 1), from 110 up to 310, at 0.6
	/// scale. The end dot sits at 330 at full scale. All start hidden and dim.
	/// </summary>
	private void initFingerPath(){
		_dot_path_default_size = _path_dot.transform.localScale.x;
		_dot_path_array = new UnityScript.Lang.Array();
		
		float s = _dot_path_default_size*0.6f;
		_path_dot.transform.localScale = new Vector3(s, s, 1.0f);
		_path_dot.transform.localPosition = new Vector3(0, 90, 1);
		_path_dot.color = new Color(1,1,1, 0.2f);
		_dot_path_array.Add(_path_dot);
		
		GameObject _target;
		UISprite _target_sp;
		for (int i = 1; i < 12; ++i) {
			_target = Instantiate(_path_dot.gameObject) as GameObject;
			_target.name = (i+1).ToString();
			_target.transform.parent = _path_dot.transform.parent;
			_target.transform.localScale = new Vector3(s,s,1.0f);
			_target.transform.localPosition = new Vector3(0.0f, 70.0f + 20.0f*(i+1), 1.0f);
			_target_sp = (UISprite)_target.GetComponent(typeof(UISprite));
			_target_sp.color = new Color(1,1,1, 0.2f);
			_target.active = false;
			
			_dot_path_array.Add(_target_sp);
		}

		_target = Instantiate(_path_dot.gameObject) as GameObject;
		_target.name = "13";
		_target.transform.parent = _path_dot.transform.parent;
		_target.transform.localScale = new Vector3(_dot_path_default_size,_dot_path_default_size,1.0f);
		_target.transform.localPosition = new Vector3(0.0f, 70.0f + 20.0f * 13, 1.0f);
		_target_sp = (UISprite)_target.GetComponent(typeof(UISprite));
		_target_sp.color = new Color(1,1,1, 0.2f);
		_target.active = false;
		
		_dot_path_array.Add(_target_sp);
		
		_path_dot.gameObject.active = false;
		_path_dot.transform.parent.gameObject.active = false;

		
		Boo.Lang.ICallable _lua;
		
		UISprite _dot;
		
		// For each dot, an almost instant action lights it, and a 0.1 s action dims it again. The
		// index is passed as an argument rather than captured.
		_flash_line = new ObjectActions.LoopAction();
		for(int i = 0; i<12; ++i){
			_dot = getDotPath(i);
			if(_dot== null) continue;
			
			_lua = new Callable(args => {
				changeDotColor(System.Convert.ToInt32(args[0]), new Color(1,1,1,1));
			});
			_flash_line.addAction(new ObjectActions.LuaAction(0.0001f, _lua, i));
			
			_lua = new Callable(args => {
				changeDotColor(System.Convert.ToInt32(args[0]), new Color(1,1,1,0.2f));
			});
			_flash_line.addAction(new ObjectActions.LuaAction(0.1f, _lua, i));
		}
		
		// The end dot stays lit for 0.35 s before the loop starts over.
		int last_index = 12;
		_dot = getDotPath(last_index);
		if(_dot != null)
		{
			_lua = new Callable(args => {
				changeDotColor(System.Convert.ToInt32(args[0]), new Color(1,1,1,1));
			});
			_flash_line.addAction(new ObjectActions.LuaAction(0.0001f, _lua, last_index));
			
			_lua = new Callable(args => {
				changeDotColor(System.Convert.ToInt32(args[0]), new Color(1,1,1,0.2f));
			});
			_flash_line.addAction(new ObjectActions.LuaAction(0.35f, _lua, last_index));
		}
		
		
		_hidden_recursive = true;
	}
	
	/// <summary>
	/// Returns null for indices at or beyond the array length.
	/// </summary>
	private UISprite getDotPath(int index){
		return (index < _dot_path_array.Count) ? _dot_path_array[index] as UISprite : null;
	}
	
	private void changeDotColor(int index, Color c){
		UISprite dot = getDotPath(index);
		if(dot != null)
			dot.color = c;
	}
	
	/// <summary>
	/// Flashes only while the path is visible and not hidden. Nothing happens before initFingerPath
	/// has built the loop.
	/// </summary>
	private void updateFlashLine(){
		if(!_hidden_recursive && _path_dot.gameObject.active && _flash_line != null)
			_flash_line.update(Time.deltaTime);
	}
	
	/// <summary>
	/// Toggles every dot and their shared parent. The parent must be active for the dots to show.
	/// </summary>
	private void activeSwipePath(bool actived){
		if(_dot_path_array != null){
			UISprite _spr;
			for(int i=0; i<_dot_path_array.Count; ++i){
				_spr = _dot_path_array[i] as UISprite;
				if(_spr != null)
					_spr.gameObject.active = actived;
			}
		}
		
		_path_dot.transform.parent.gameObject.active = actived;
	}
	
	
	/// <summary>
	/// Shows the path and aims it: disX = WIND_POWER * windSpeed / MAX_WIND. The cosine is (basket
	/// x - start x - disX) / BALL_CURVE, and the angle is converted to degrees minus 90. A cosine
	/// of 0 gives 90 - 90 = 0, so the dots point straight up.
	/// </summary>
	public virtual void ShowPerfectSwipe(){
		_hidden_recursive = false;
		activeSwipePath(true);
		
		Paper p = GameManager.GetSingleton().GetSceneManager().GetDragablePaper();
		Level level = GameManager.GetSingleton().GetCurLevel();
		
		float windSpeed = level.getWindSpeed() * ThrowObjDefs.object_info[p.GetObjectType()].wind_effectiveness * FINGER_PATH_COMPENSATION_FACTOR;
		
		float disX = Level.WIND_POWER * windSpeed / Level.MAX_WIND;
		
		float cos = (level.m_info.basket.pos.x - Level.BALL_START_POS.x - disX)/Level.BALL_CURVE;
		float radians = Mathf.Acos(cos);
		
		_path_dot.transform.parent.localRotation = Quaternion.Euler( 0, 0, 180 * radians / Mathf.PI - 90);
	}
	
	/// <summary>
	/// Rewinds the flash loop, so the next showing starts from the first dot.
	/// </summary>
	public virtual void CancelPerfectSwipe(){
		
		_hidden_recursive = true;
		if(_flash_line != null)
			_flash_line.reset();
		activeSwipePath(false);
		
	}
	
	/// <summary>
	/// Ignored while a paper is in flight or the window is already paused. Otherwise it stops the
	/// current level's tweeners and pauses the scene.
	/// </summary>
	public virtual void onClickStore()
	{
		if(GameManager.GetSingleton().GetSceneManager().GetDragablePaper().isThrowing())
			return;
		
		if ( _windowPaused )
			return;
		
		_windowPaused = true;
		
		_storeBGMark.enabled = true;
		_storeBtnAmin.enabled = false;

		activeMultiplierTweener(m_multiplier, false);
		GameManager.GetSingleton().PausePlayScene();
	}
	
	public virtual bool isPaused()
	{
		return _windowPaused;
	}
	 
	/// <summary>
	/// Points may have changed while paused, so the label is set at once and only the background is
	/// animated.
	/// </summary>
	public virtual void Resume()
	{
		_windowPaused = false;
		
		_storeBGMark.enabled = false;
		_storeBtnAmin.enabled = true;
		
		int current = Scores.readPoints();
		if(_displayed_points != current){
			_paperPoints.text = current.ToString();
			_displayed_points = current;
			updatePointsHolder(0.25f);
		}
		
		activeMultiplierTweener(m_multiplier, true);
		GameManager.GetSingleton().GetMI().setBannerVisible(true);
	}

	/// <summary>
	/// Ignored while paused.
	/// </summary>
	public virtual void onClickMenu()
	{
		if(_windowPaused) return;
		
		GameManager.GetSingleton().BackToMainView();
	}
	
	
	////////////
	private void initMultiplierTweenerArray()
	{
		if(_multiplier_Efeect_Tweeners == null ) {
			_multiplier_Efeect_Tweeners = new UnityScript.Lang.Array();
			
			_multiplier_Efeect_Tweeners.Add(null);
			_multiplier_Efeect_Tweeners.Add(null);
			_multiplier_Efeect_Tweeners.Add(_multiplier_Efeect_Tweener_3);
			_multiplier_Efeect_Tweeners.Add(_multiplier_Efeect_Tweener_4);
			_multiplier_Efeect_Tweeners.Add(_multiplier_Efeect_Tweener_5);
			_multiplier_Efeect_Tweeners.Add(null);
		}
		
		if(_multiplier_Shockwave_Tweeners == null) {
			_multiplier_Shockwave_Tweeners = new UnityScript.Lang.Array();
			
			_multiplier_Shockwave_Tweeners.Add(_multiplier_Shockwave_Tweener_1_2);
			_multiplier_Shockwave_Tweeners.Add(_multiplier_Shockwave_Tweener_2_3);
			_multiplier_Shockwave_Tweeners.Add(_multiplier_Shockwave_Tweener_3_4);
			_multiplier_Shockwave_Tweeners.Add(_multiplier_Shockwave_Tweener_4_5);
			_multiplier_Shockwave_Tweeners.Add(_multiplier_Shockwave_Tweener_5_6);
			_multiplier_Shockwave_Tweeners.Add(null);
		}
	}
	
	/// <summary>
	/// Switches on the effect, art and tweeners of the given level and switches off those of the
	/// others.
	/// </summary>
	private void showMultiplier(int multiplier){
		showMultiplierEffect(multiplier);
		showMultiplierArt(multiplier);
		
		updateMultiplierTweener(multiplier);
	}
	
	
	/// <summary>
	/// The burst type is cleared first, so levels other than 3 and 4 leave the bursts hidden and
	/// unrotated.
	/// </summary>
	private void showMultiplierEffect(int multiplier)
	{
		_burstType = Multiplier_Effect_Burst_Type.None;
		for(int i = 0; i < _multiplier_Effects.Length; i ++){
			bool actived = multiplier == i;
			GameObject _multiplier_Effect_GameObject = _multiplier_Effects[i];
			if(_multiplier_Effect_GameObject != null && _multiplier_Effect_GameObject.active != actived)
				_multiplier_Effect_GameObject.SetActiveRecursively(actived);
			
			actived = multiplier == 3;
			_multiplier_EffectBurst[0].active = actived;
			if(actived) _burstType = Multiplier_Effect_Burst_Type.Burst_3;
			
			actived = multiplier == 4;
			_multiplier_EffectBurst[1].active = actived;
			_multiplier_EffectBurst[2].active = actived;
			if(actived) _burstType = Multiplier_Effect_Burst_Type.Burst_4;
		}
	}
	
	private void showMultiplierArt(int multiplier)
	{
		// Shows only the art whose index equals the level, skipping null entries and unchanged
		// states.
		for(int i = 0; i < _multiplier_Arts.Length; i ++){
			bool actived = multiplier == i;
			UISprite _multiplier_Art_SP = _multiplier_Arts[i];
			if(_multiplier_Art_SP != null && _multiplier_Art_SP.gameObject.active != actived)
				_multiplier_Art_SP.gameObject.active = actived;
		}
	}
	
		
	/// <summary>
	/// The shockwave timer is ticked before the burst check, so it runs even when no burst is
	/// shown.
	/// </summary>
	private void updateMultiplierCir(float delta)
	{
		if(_shockwave_Auto_DestroyAction != null && !_shockwave_Auto_DestroyAction.isDone())
			_shockwave_Auto_DestroyAction.update(delta);
		
		if(_burstType == Multiplier_Effect_Burst_Type.None)
			return;
		if(_burstType == Multiplier_Effect_Burst_Type.Burst_3)
			_multiplier_EffectBurst[0].transform.RotateAroundLocal(Vector3.forward, _burst3speed * delta);
		else if(_burstType == Multiplier_Effect_Burst_Type.Burst_4) {
			_multiplier_EffectBurst[1].transform.RotateAroundLocal(Vector3.forward, _burst4speed_1 * delta);
			_multiplier_EffectBurst[2].transform.RotateAroundLocal(Vector3.forward, _burst4speed_2 * delta);
		}
		
		
	}
	
	/// <summary>
	/// Enables the tweeners of the given level and disables those of every other non-null entry.
	/// </summary>
	private void updateMultiplierTweener(int multiplier)
	{
		for (int i = 0; i < _multiplier_Efeect_Tweeners.Count; ++i) {
			bool actived = multiplier == i;
			if(_multiplier_Efeect_Tweeners[i] != null) {
				UITweener[] _mul_tweniers = (UITweener[])_multiplier_Efeect_Tweeners[i];
				for(int j = 0; j < _mul_tweniers.Length; j ++)
					_mul_tweniers[j].enabled = actived;
			}
		}
	}
	
	//for multiplier score changed
	private void activeMultiplierTweener(int multiplier, bool active)
	{
		if(multiplier >= 0 && _multiplier_Efeect_Tweeners.length > multiplier && _multiplier_Efeect_Tweeners[multiplier] != null) {
			UITweener[] _mul_tweniers = (UITweener[])_multiplier_Efeect_Tweeners[multiplier];
				for(int j = 0; j < _mul_tweniers.Length; j ++)
					_mul_tweniers[j].enabled = active;
		}
	}
	
	
	/// <summary>
	/// Hides every shockwave that is currently active.
	/// </summary>
	private void hideMultiplierShockwave()
	{
		for (int i = 0; i < _multiplier_Shockwaves.Length; i ++) {
			GameObject _multiplier_Shockwave = _multiplier_Shockwaves[i];
			
			if(_multiplier_Shockwave != null && _multiplier_Shockwave.active)
				_multiplier_Shockwave.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Hides a single shockwave. The timer set in activeMultiplierShockwaveTweeners calls this one.
	/// </summary>
	private void hideMultiplierShockwave(int multiplier)
	{
		if(multiplier >= 0 && multiplier < _multiplier_Shockwaves.Length)
		{
			GameObject _multiplier_Shockwave = _multiplier_Shockwaves[multiplier];
			
			if(_multiplier_Shockwave != null && _multiplier_Shockwave.active)
				_multiplier_Shockwave.SetActiveRecursively(false);
		}
	}
	
	
	/// <summary>
	/// Shows only the shockwave at index multiplier and starts its tweeners.
	/// </summary>
	private void activeMultiplierShockwave(int multiplier) {
		for(int i = 0; i < _multiplier_Shockwaves.Length; i ++){
			bool actived = i == multiplier;
			GameObject _multiplier_Shockwave = _multiplier_Shockwaves[i];
			
			if(_multiplier_Shockwave != null)
			{
				if(_multiplier_Shockwave.active != actived)
					_multiplier_Shockwave.SetActiveRecursively(actived);
				if(actived)
					activeMultiplierShockwaveTweeners(multiplier);
			}
		}
	}
	
	
	private void activeMultiplierShockwaveTweeners(int multiplier)
	{
		//active multiplier_Shockwave from e.g. 2-3
		if(multiplier >= 0 && multiplier < _multiplier_Shockwave_Tweeners.length && _multiplier_Shockwave_Tweeners[multiplier] != null) {
			UITweener[] _mul_shockwave_tweeners = (UITweener[])_multiplier_Shockwave_Tweeners[multiplier];
			for(int j = 0; j < _mul_shockwave_tweeners.Length; j ++)
			{
				// The Reset call makes the tweener replay from its start on every activation.
				_mul_shockwave_tweeners[j].Reset();
				_mul_shockwave_tweeners[j].enabled = true;
			}
			
			// An unfinished hide timer is finished before being replaced, so only one timer is
			// pending at a time.
			if(_shockwave_Auto_DestroyAction != null && !_shockwave_Auto_DestroyAction.isDone())
				_shockwave_Auto_DestroyAction.finish();

			
			//schedule for destroy after 1.05s
			_shockwave_Auto_DestroyAction = new ObjectActions.LuaAction(1.05f, new Callable(args => {  
				hideMultiplierShockwave(System.Convert.ToInt32(args[0]));
			}), multiplier);
		}
	}

}
