/*
 * Runs the in-game store, which has an items tab of throwable paper objects and a power-ups tab.
 * OnEnable fills the per-slot lookup lists once, refreshes both tabs from ShopStore and Scores,
 * hides the tab not chosen last time and sets up the free-points offer. Item clicks either select
 * an owned item or open a confirm popup that records _curSelectItemId for OnBuyItem; power-up
 * clicks check isBonusAvailable and the price, then activate the bonus or show an error popup. The
 * popup slides between two fixed positions through startPopupAnim, and a tab switch queues a
 * camera scroll reset that Update steps. Leaving goes through ResumeInGameView.
 */
using Boo.Lang.Runtime;

using System;
using UnityEngine;
using boolean = System.Boolean;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class UIStoreWnd : MonoBehaviour
{
    /// <summary>
    /// Selection marker for item 0, which has no slot array of its own.
    /// </summary>
    public UISprite item0SelLogo;
    
    /// <summary>
    /// Per-item slot objects: [0] the sprite, [1] the price label, [2] an object shown only while
    /// locked, [3] the selection marker.
    /// </summary>
    public GameObject[] item_1;
    public GameObject[] item_2;
    public GameObject[] item_3;
    public GameObject[] item_4;
    public GameObject[] item_5;
    public GameObject[] item_6;
    
    public TweenPosition popupPanelAnim;
    public UILabel popupPanelText;
    public GameObject button_yes;
    public GameObject button_no; 
    public GameObject button_ok; 
    public GameObject items_root;
    public GameObject power_up_root;
    
    /// <summary>
    /// Per-power-up slot objects: [0] the sprite, [1] the price label.
    /// </summary>
    public GameObject[] power_up_1;
    public GameObject[] power_up_2;
    public GameObject[] power_up_3;
    public GameObject[] power_up_4;
    public GameObject[] power_up_5;
    public GameObject[] power_up_6;
    
    public GameObject items_bg;
    public GameObject power_up_bg;
    public UIDraggableCamera store_camera;
    
    public UILabel freePaperPointsText;
    public UISprite popupPanelSprite;
    public UISprite freePaperPointsSprite;
   
    
    public UILabel[] en_elems;
    public UISprite[] cn_elems;
    
    /// <summary>
    /// Index 0 holds null so each index equals an item id.
    /// </summary>
    Array _all_items = new Array();
    /// <summary>
    /// Index i is cast straight to Powerup_Type, so the order must match that enum.
    /// </summary>
    Array _all_power_ups = new Array();
    
    int _logo_default_OffsetY= 90;
    
    /// <summary>
    /// -1 means no item awaits purchase; OnClickItem sets it and OnBuyItem reads it.
    /// </summary>
    private int _curSelectItemId = -1;
    /// <summary>
    /// Begin is the shown popup position and End sits 600 units below; OnPopupAnimEnd treats any y
    /// below -10 as hidden.
    /// </summary>
    private Vector3 _popupAnimPosBegin = new Vector3(0, 0, -30);
    private Vector3 _popupAnimPosEnd = new Vector3(0, -600, -30);
    /// <summary>
    /// Counts free-points taps until outside code resets it.
    /// </summary>
    private int _freePointsBtnClickTimes = 0;
    /// <summary>
    /// Scroll reset queued by the tab handlers.
    /// </summary>
    private ObjectActions.LuaAction _storeScrollAction;
    /// <summary>
    /// Gray tint for locked items and unavailable power-ups.
    /// </summary>
    private Color32 _disableColor = new Color32(94,94,94,255);    
    /// <summary>
    /// Tab that OnEnable keeps visible on the next opening.
    /// </summary>
    private STORE_TYPE last_selected_store = STORE_TYPE.ITEMS;
    
	public virtual void Start(){
	}
	
	public virtual void Update(){
        // Advances the queued scroll action by frame time until it reports done.
        if(_storeScrollAction != null && !_storeScrollAction.isDone()) _storeScrollAction.update(Time.deltaTime);
	}
	
	public virtual void OnEnable() {
        // Filled only on the first enable, so reopening the store does not append the slots again.
        if(_all_items.Count == 0) {
            _all_items.Add(null);
            _all_items.Add(item_1);
            _all_items.Add(item_2);
            _all_items.Add(item_3);
            _all_items.Add(item_4);
            _all_items.Add(item_5);
            _all_items.Add(item_6);
        }
        
        if(_all_power_ups.Count == 0) {
            _all_power_ups.Add(power_up_1);
            _all_power_ups.Add(power_up_2);
            _all_power_ups.Add(power_up_3);
            _all_power_ups.Add(power_up_4);
            _all_power_ups.Add(power_up_5);
            _all_power_ups.Add(power_up_6);
        }
        
        UIWndConfigs.EnalbeGameObjects(en_elems, UIWndConfigs.CurLanguage == UI_Language.English);
        UIWndConfigs.EnalbeGameObjects(cn_elems, UIWndConfigs.CurLanguage == UI_Language.Chinese);
        
        // Both tabs are refreshed, then the one not chosen last time is hidden.
        this.updatePowerupElems();
        this.updateItemElems();

        if(last_selected_store == STORE_TYPE.ITEMS){
            power_up_root.SetActiveRecursively(false);
            power_up_bg.active = false;
        }
        else{
            items_root.SetActiveRecursively(false);
            items_bg.active = false;
        }

        // Any popup from a previous visit is hidden and no pending purchase carries over.
        popupPanelAnim.gameObject.SetActiveRecursively(false);
        _curSelectItemId = -1;
        
        int freePoints = GameManager.GetSingleton().GetMI().getVedioFreePoints();
        // A positive count is shown in red through NGUI color tags and reveals the label's parent;
        // otherwise the parent is hidden and the empty-state sprite is used.
        if (freePoints > 0) {
            freePaperPointsText.text = string.Format("Get [ff0000]{0}[-] Free Points!",freePoints);
            freePaperPointsText.transform.parent.gameObject.active = true;
            freePaperPointsSprite.spriteName = "getfreepoint";
        } else {
            freePaperPointsText.text = "No Free Points Currently!";
            freePaperPointsText.transform.parent.gameObject.active = false;
            freePaperPointsSprite.spriteName = "nomorepoint";
        }
        // Resizes the sprite to whichever image was just chosen.
        freePaperPointsSprite.MakePixelPerfect();
	}
	
    /// <summary>
    /// Redraws each item slot from saved ownership and the saved selection.
    /// </summary>
    private void updateItemElems() {
        int id_sel = ShopStore.readSelect();

        for(int i = 0; i < _all_items.Count; i++) {
            // Skips the null placeholder at index 0.
            if(!Equals(_all_items[i], null)) {
                GameObject[] item_i = (GameObject[])_all_items[i];
                UISprite item_spr_i = (UISprite)(item_i[0].GetComponent(typeof(UISprite)));

                // A saved count above zero means the item is owned.
                boolean unlocked_i = ShopStore.readItem(i) > 0;

                UIButton btn_button_i = (UIButton)(item_spr_i.transform.parent.gameObject.GetComponent(typeof(UIButton)));
                
                if(unlocked_i) {
                    item_i[1].active = false;
                    item_i[2].active = false;
                    item_spr_i.color = Color.white;
                    // The button's normal color is set to the sprite's color so both show the same
                    // tint.
                    btn_button_i.defaultColor = item_spr_i.color;
                    
                } else {
                    UILabel price_label_i = (UILabel)(item_i[1].GetComponent(typeof(UILabel)));
                    
                    // Locked slots show the price from ThrowObjDefs for the same id.
                    price_label_i.text = string.Empty + ThrowObjDefs.object_info[i].price;
                    item_i[1].active = true;
                    item_i[2].active = true;
                    item_spr_i.color = _disableColor;
                    btn_button_i.defaultColor = item_spr_i.color;
                }
                
                // Only the saved selection's slot shows its marker; item 0 uses item0SelLogo
                // below.
                item_i[3].active = (id_sel == i);
            }
        }
        item0SelLogo.gameObject.active = (id_sel == 0);
    }
    
    /// <summary>
    /// Updates only the visuals of a bought slot; ownership is saved by the caller, and an id whose
    /// entry is null, such as 0, is ignored.
    /// </summary>
    private void unlockItem(int itemId) {
        if(Equals(_all_items[itemId], null)) return;

        GameObject[] item_ij = (GameObject[])_all_items[itemId];
        UISprite item_spr_ij = (UISprite)(item_ij[0].GetComponent(typeof(UISprite)));
        item_spr_ij.color = Color.white;

        item_ij[1].active = false;
        item_ij[2].active = false;
    }
        
    /// <summary>
    /// Redraws each power-up slot: tint from isBonusAvailable, price in the label.
    /// </summary>
    private void updatePowerupElems() {
        int id_sel = ShopStore.readSelect();
        Array available_item_arr = null;

        for(int i = 0; i < _all_power_ups.Count; i++) {
            if(!Equals(_all_power_ups[i], null)) {
                GameObject[] power_up_i = (GameObject[])_all_power_ups[i];
                UISprite pu_spr_i = (UISprite)(power_up_i[0].GetComponent(typeof(UISprite)));

                PowerupDef.Powerup_Type pu_type_i = (PowerupDef.Powerup_Type)i;
                available_item_arr = isBonusAvailable(pu_type_i);

                boolean available_i = (boolean)(available_item_arr[0]);
                UIButton btn_button_i = (UIButton)(pu_spr_i.transform.parent.gameObject.GetComponent(typeof(UIButton)));

                if(available_i) {
                    pu_spr_i.color = Color.white;
                    btn_button_i.defaultColor = pu_spr_i.color;
                    
                } else {
                    pu_spr_i.color = _disableColor;
                    btn_button_i.defaultColor = pu_spr_i.color;
                }
                
                // Default price comes from PowerupDef.Power_Up; the multiplier overrides it below.
                string price_i = string.Empty + PowerupDef.Power_Up[pu_type_i];
                if(pu_type_i == PowerupDef.Powerup_Type.multiplier) {
                    int level_id = GameManager.GetSingleton().GetCurLevelId(); // Do not use hard code
                    int multiplier = Scores.readMultiplierScore(level_id);
                    // The multiplier price is indexed by element 0 of MultiplierFromScore for the
                    // current level's saved score; e.g. 1 gives MULTIPLIER_COST[1], and an index
                    // past the table shows N/A.
                    Array multiplier_attrs = (Array)(System.Array)UIWndConfigs.MultiplierFromScore(multiplier);
                    int multiplier_attr_min = System.Convert.ToInt32(multiplier_attrs[0]);
                    
                    if(multiplier_attr_min < PowerupDef.MULTIPLIER_COST.Length) {
                        price_i = string.Empty + PowerupDef.MULTIPLIER_COST[multiplier_attr_min];
                    } else {
                        price_i = "N/A";
                    }
                }

                UILabel price_label_i = (UILabel)(power_up_i[1].GetComponent(typeof(UILabel)));                    
                price_label_i.text = price_i;
            }
        }
        // Same marker update as in updateItemElems, repeated so either refresh sets it.
        item0SelLogo.gameObject.active = (id_sel == 0);
    }
    
    private void resetCameraScroll() {
        this.store_camera.ResetScroll();
    }
    
    /// <summary>
    /// Returns a two-element Array: [0] whether the power-up can be bought now, [1] the reason when
    /// it cannot. Checks run in order and the first failing one sets the reason, e.g. rewind with
    /// no shot taken reports no_shot_to_rewind even if a multiplier boost is active. errType stays
    /// not_available when available is true.
    /// </summary>
    private Array isBonusAvailable(PowerupDef.Powerup_Type pt) {
        boolean available = true;
        Powerup_Error_Type errType = Powerup_Error_Type.not_available;
        Level level = GameManager.GetSingleton().GetCurLevel();
            
        if (pt == (PowerupDef.Powerup_Type.rewind)) {
            if (!level.m_has_one_shot) {
                available = false;
                errType = Powerup_Error_Type.no_shot_to_rewind;

            } else if (PowerupDef.m_multiplier_boost_active(null)) {
                available = false;
                errType = Powerup_Error_Type.cannot_rewind_if_multiplier;

            } else if (PowerupDef.m_cheat_swipe_active(null)) {
                available = false;
                errType = Powerup_Error_Type.no_rewind_if_finger_path;

            } else if (PowerupDef.m_replay_ready()){
                available = false;
                errType = Powerup_Error_Type.no_rewind_while_replay;
            }
            
        } else if (pt == (PowerupDef.Powerup_Type.off_switch)) {
            if (level.m_wind_accel_rate == 0) {
                available = false;
                errType = Powerup_Error_Type.wind_already_off;
                
            } else if (PowerupDef.m_magnet_active(null)) {
                available = false;
                errType = Powerup_Error_Type.off_switch_not_needed_with_magnet;
            }
            
        } else if (pt == (PowerupDef.Powerup_Type.bigger_basket)) {
            if (PowerupDef.m_bigger_basket_active(null)) {
                available = false;
                errType = Powerup_Error_Type.basket_already_bigger;
            }
            
        } else if (pt == (PowerupDef.Powerup_Type.multiplier)) {
            // Unavailable when element 0 of the level's multiplier attributes equals
            // MULTIPLIER_MAX.
            Array multiplier_attr = (Array)(System.Array)UIWndConfigs.MultiplierFromScore(Scores.readMultiplierScore(level.L_ID));
            int multiplier_attr_max = System.Convert.ToInt32(multiplier_attr[0]);
            
            if (multiplier_attr_max == UIWndConfigs.MULTIPLIER_MAX) {
                available = false;
                errType = Powerup_Error_Type.multiplier_is_at_maximum;
            }
        
        } else if (pt == (PowerupDef.Powerup_Type.magnet)) {
            if (PowerupDef.m_magnet_active(null)) {
                available = false;
                errType = Powerup_Error_Type.magnet_already_active;
                
            } else if (PowerupDef.m_replay_ready()) {                
                available = false;                
                errType = Powerup_Error_Type.no_magnet_while_replay;                
            }
            
        } else if (pt == (PowerupDef.Powerup_Type.cheat_sheet)) {
            if (PowerupDef.m_cheat_swipe_active(null)) {
                available = false;
                errType = Powerup_Error_Type.finger_path_already_visible;
                
            } else if (PowerupDef.m_magnet_active(null)) {
                available = false;
                errType = Powerup_Error_Type.swipe_not_needed_with_magnet;
                
            } else if (PowerupDef.m_replay_ready()) {
                available = false;
                errType = Powerup_Error_Type.no_swipe_while_replay;
            }
            
        } else {
            // Types outside the handled ones are never available.
            return new Array(new object[] { false, Powerup_Error_Type.unknown_powerup});
        }
                
        return new Array(new object[] { available, errType });
    }
    
	public virtual int GetFreePointBtnClickTimes()
    {
        return _freePointsBtnClickTimes;
    }
    
    public virtual void ResetFreePointBtnClickTimes()
    {
        this._freePointsBtnClickTimes = 0;
    }
    
    /// <summary>
    /// Reset rewinds the tween before the new endpoints are set; enabling it starts the slide.
    /// </summary>
    private void startPopupAnim(Vector3 from, Vector3 to) {
        popupPanelAnim.Reset();
        popupPanelAnim.from = from;
        popupPanelAnim.to = to;

        this.popupPanelAnim.enabled = true;
    }

    /// <summary>
    /// Counts the tap and returns to the game before the free-points notice is shown.
    /// </summary>
    public virtual void onClickFreePoints() {
        this._freePointsBtnClickTimes++;
        GameManager.GetSingleton().ResumeInGameView();
        GameManager.GetSingleton().GetMI().showFreePointsNotify();
    }
	
	public virtual void onClickClose() {
        GameManager.GetSingleton().ResumeInGameView();
    }
        
    /// <summary>
    /// Slides the popup from the shown to the hidden position; OnPopupAnimEnd then deactivates it.
    /// </summary>
    public virtual void onClickClosePanel() {
        this.startPopupAnim(this._popupAnimPosBegin, this._popupAnimPosEnd);
    }
	    
    public virtual void OnClickItem(GameObject obj) {
        // The id is the first character of the clicked object's name minus 49, the code of '1': a
        // name starting with '1' gives 0, one starting with '3' gives 2.
        int itemId = obj.name[0];
        itemId -= 49;
        boolean locked = ShopStore.readItem(itemId) == 0;

        // Item 0 and owned items are selected at once; only a locked nonzero item opens the popup.
        if (itemId != 0 && locked != false) {
            boolean enoughPoints = true;
            string errMsg = string.Empty;
            int itemCost = ThrowObjDefs.object_info[itemId].price;
            
            // Sets the shortage sprite here; the enough-points branch below picks its own.
            if (Scores.readPoints() < itemCost) {
                enoughPoints = false;
                errMsg = "Not enough Paper Points";
                popupPanelSprite.spriteName = "notenougth";
            }
        
            if (enoughPoints) {
                popupPanelText.text = @String.Format("Buy this item for {0} Paper Points?", itemCost);
                // Activating the panel recursively also shows all its buttons, so each branch then
                // hides the ones it does not need: OK for a purchase prompt, Yes and No for an
                // error.
                popupPanelAnim.gameObject.SetActiveRecursively(true);
                button_ok.SetActiveRecursively(false);
                _curSelectItemId = itemId;
                popupPanelSprite.spriteName = "costpoint";
            } else {
                popupPanelText.text = errMsg;
                 _curSelectItemId = -1; // Store -1 as an invalid item id.
                popupPanelAnim.gameObject.SetActiveRecursively(true);
                button_yes.SetActiveRecursively(false);
                button_no.SetActiveRecursively(false);
            }
            
            this.popupPanelSprite.MakePixelPerfect();
            // The slide goes from hidden to shown, and the panel is placed at its start point
            // right away.
            this.startPopupAnim(this._popupAnimPosEnd, this._popupAnimPosBegin);
            this.popupPanelAnim.transform.localPosition = this._popupAnimPosEnd;
        } else {
            // Swaps the scene's paper object, saves the choice and leaves the store.
            GameManager.GetSingleton().GetSceneManager().ChangePaperObject(itemId);
            ShopStore.saveSelect(itemId);
            this.onClickClose();
        }
	}
	
    public virtual void OnPopupAnimEnd() {
        // After sliding down to y -600 the panel is hidden; after sliding up to y 0 it stays.
        if (this.popupPanelAnim.transform.localPosition.y < -10) this.popupPanelAnim.gameObject.SetActiveRecursively(false);
    }
    
	public virtual void OnBuyItem() {
        // Acts only on a valid pending id, and re-reads ownership and points instead of relying on
        // the popup's earlier check.
        if (_curSelectItemId >= 0 /* item id valid */ ) {
            if (ShopStore.readItem(_curSelectItemId) == 0 /* item is locked */ ) {
    	        int itemCost = ThrowObjDefs.object_info[_curSelectItemId].price;
        	    int pntsLeft = Scores.readPoints();
        	    
        	    if (itemCost <= pntsLeft) {  // If the player has enough points to buy this item
        	        ShopStore.saveItem(_curSelectItemId); // Update the store to show that this item is unlocked
        	        ShopStore.saveSelect(_curSelectItemId);
        	        // E.g. a cost of 300 with 500 points saves 200.
        	        Scores.savePoints(pntsLeft - itemCost, 0);  // decrease the points count
        	        
        	        this.unlockItem(this._curSelectItemId);
        	        GameManager.GetSingleton().GetSceneManager().ChangePaperObject(_curSelectItemId);
        	    }
    	    }
    	}
        // Whether or not a purchase happened, the popup is snapped to its hidden position,
        // deactivated, and the store is left.
        this.popupPanelAnim.gameObject.transform.localPosition = this._popupAnimPosEnd;
        this.popupPanelAnim.gameObject.SetActiveRecursively(false);       

        GameManager.GetSingleton().ResumeInGameView();
	}
	
	public virtual void OnClickOK() {
        this.onClickClosePanel();       
	}
	
	public virtual void OnItemSelect() {
	    // Acts only when switching from the power-ups tab; tapping the tab already shown does
	    // nothing.
	    if (!this.items_root.active) {
	        power_up_root.SetActiveRecursively(false);
	        power_up_bg.active = false;
	        items_root.SetActiveRecursively(true);
	        items_bg.active = true;
	        
            // The pending purchase is cleared before the item slots are redrawn.
            _curSelectItemId = -1; // reset current selection
	        this.updateItemElems();

            last_selected_store = STORE_TYPE.ITEMS;
            
            // Replaces any queued scroll action; once Update runs it, the store camera's scroll is
            // reset.
            this._storeScrollAction = new ObjectActions.LuaAction(0.1f, new CallableAction(() => {
                this.resetCameraScroll();
            }));
        }
    }
    
	public virtual void OnPowerupSelect() {
	    // Mirrors OnItemSelect for the power-ups tab, keyed on the items root being active.
	    if (this.items_root.active) {
	        this.items_root.SetActiveRecursively(false);
	        this.items_bg.active = false;
	        this.power_up_root.SetActiveRecursively(true);
	        this.power_up_bg.active = true;
	        
	        this.updatePowerupElems();

            last_selected_store = STORE_TYPE.POWER_UP;
            
            this._storeScrollAction = new ObjectActions.LuaAction(0.1f, new CallableAction(() => {
                this.resetCameraScroll();
            }));
        }
	}
	
	public virtual void OnClickPowerup(GameObject obj) {
        // Same name-digit scheme as OnClickItem: '1' maps to power-up type 0.
        int pu_id = obj.name[0];
        pu_id -= 49;
        
        PowerupDef.Powerup_Type pu_type = (PowerupDef.Powerup_Type)pu_id;
        
        // Availability is checked first; price and points are checked only if it passes.
        Array to_buy_item = this.isBonusAvailable(pu_type);
        boolean available = (boolean)(to_buy_item[0]);
        Powerup_Error_Type err_type = (Powerup_Error_Type)(to_buy_item[1]);
        
        string err_msg = UIWndConfigs.GetPowerupErrorMsg(err_type);
        
        boolean notEnoughPoints = false;
        
        if (available) {
            int price_to_pay = (int)PowerupDef.Power_Up[pu_type];
            
            // Same MULTIPLIER_COST lookup as updatePowerupElems; an index past the table makes the
            // multiplier unavailable.
            if (pu_type == PowerupDef.Powerup_Type.multiplier) {
                int level_id = GameManager.GetSingleton().GetCurLevelId(); // Do not use hard code
                int multiplier = Scores.readMultiplierScore(level_id);
                Array multiplier_attrs = (Array)(System.Array)UIWndConfigs.MultiplierFromScore(multiplier);
                int multiplier_attr_min = System.Convert.ToInt32(multiplier_attrs[0]);
                if(multiplier_attr_min < PowerupDef.MULTIPLIER_COST.Length) {
                    price_to_pay = PowerupDef.MULTIPLIER_COST[multiplier_attr_min];
                } else {
                    available = false;
                    err_msg = "Multiplier is at maximum";
                }
            }

            // Only a points shortage sets notEnoughPoints, which picks the shortage sprite below.
            if (available && Scores.readPoints() < price_to_pay) {
                available = false;
                err_msg = "Not enough Paper Points";
                notEnoughPoints = true;
            }
        }
        
        if (available){
            // Marks the power-up active, applies it in the scene and closes the store.
            PowerupDef.UpdatePowerupStatus(pu_type, true);
            GameManager.GetSingleton().GetSceneManager().ActivateBonus(pu_type);
            
            this.onClickClose();
        } else {
            this.popupPanelText.text = err_msg;
        	this.popupPanelAnim.gameObject.SetActiveRecursively(true);
        	this.button_yes.SetActiveRecursively(false);
            this.button_no.SetActiveRecursively(false);
            
            this.startPopupAnim(this._popupAnimPosEnd, this._popupAnimPosBegin);
            this.popupPanelAnim.transform.localPosition = this._popupAnimPosEnd;
            // Other failures use the error type's enum name as the sprite name.
            if(!notEnoughPoints) popupPanelSprite.spriteName = err_type.ToString();
            else popupPanelSprite.spriteName = "notenougth";
            this.popupPanelSprite.MakePixelPerfect();
        }
	}
}
