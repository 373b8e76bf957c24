/*
 * Keeps three string-keyed tables: named game objects, per-name lists of running actions, and
 * per-name action listeners. Update advances every stored action list by the frame delta through
 * ObjectActions.IteratorActionArray. A list of actions for a name is created on demand by
 * AddBounsAction, but only after an object has been registered under that name with SetBouns, so
 * SetBouns must come first. The nested BasketActionsListener applies scale values to the object
 * stored under BA_Basket. BoostMultiplier raises the saved multiplier score to the next threshold
 * and tells the in-game window.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class BounsActions : object
{
    public BounsActions() : base() // Constructor
    {
        m_bouns        = new Hashtable();
        m_bounsActs    = new Hashtable();
        m_actListener  = new Hashtable();
    }

    [NonSerialized]
    public static String BA_Basket = "basketActor";

    private Hashtable m_bouns;
    private Hashtable m_bounsActs;

    private Hashtable m_actListener;

    /// <summary>
    /// The loop is skipped when there are no lists; each stored value is cast to Array and advanced
    /// by the same delta.
    /// </summary>
    public virtual void Update(float delta)
    {
        if( m_bounsActs.Count > 0 ){
            IDictionaryEnumerator enumerator = m_bounsActs.GetEnumerator();
            while( enumerator.MoveNext() )                                           
                ObjectActions.IteratorActionArray(enumerator.Value as Array, delta);
        }
    }

    /// <summary>
    /// Empties the objects and action lists but leaves listeners registered, so they stay in place
    /// across a Clear.
    /// </summary>
    public virtual void Clear()
    {
        m_bouns.Clear();
        m_bounsActs.Clear();
    }

    public virtual void SetBouns(String name, GameObject boun)
    {
        m_bouns[name] = boun;
    }

    public virtual GameObject GetBouns(String name)
    {
        return m_bouns.ContainsKey(name) ? ((GameObject)(m_bouns[name])) : null;
    }

    public virtual Array GetBounsActionArray(String name)
    {
        return m_bounsActs.ContainsKey(name) ? ((Array)(m_bounsActs[name])) : null;
    }

    /// <summary>
    /// Replaces any existing list under this name with a new empty one, so actions queued before
    /// are dropped.
    /// </summary>
    public virtual System.Object CreateBounsActionArray(String name)
    {
        m_bounsActs[name] = new Array(); 
        return m_bounsActs[name];
    }

    public virtual void ClearBounsAction(String name)
    {
        Array acts = GetBounsActionArray(name);
        if (acts != null)
           acts.Clear();
    }
    
    /// <summary>
    /// If no list exists and no object is registered under this name, the action is dropped without
    /// error.
    /// </summary>
    public virtual void AddBounsAction(String name, Actions act)
    {
	    Array acts = GetBounsActionArray(name);
	    if( acts == null && GetBouns(name) != null )
		    acts = ((Array)(CreateBounsActionArray(name))); 
	
	    if( acts != null )	
		    acts.Add(act);
    }

    public virtual void SetActionListener(String name, ActionListener al)
    {
        m_actListener[name] = al;
    }

    /// <summary>
    /// The Hashtable indexer yields null for an unknown key, which HasActionListener relies on.
    /// </summary>
    public virtual ActionListener GetActionListener(String name)
    {
        return ((ActionListener)(m_actListener[name]));
    }

    /// <summary>
    /// Overwrites any listener already registered under this name.
    /// </summary>
    public virtual ActionListener CreateActionListener(String name)
    {
        SetActionListener(name, new BasketActionsListener(this));
        return GetActionListener(name);
    }

    public virtual bool HasActionListener(String name)
    {
        return GetActionListener(name) != null;
    }

    public virtual void BoostMultiplier(int levelId, int current_multiplier_score, int current_multiplier)
    {        
        // Sums the "steps" of MULTIPLIERS entries 0 through current_multiplier inclusive; with
        // steps 10 and 20 and current_multiplier 1, boost_stepps is 30.
        var boost_stepps = 0;
        for (var k = 0; k <= current_multiplier; k++){
            var step = RuntimeServices.UnboxInt32(((Hashtable)UIWndConfigs.MULTIPLIERS[k])["steps"]);
            boost_stepps += step;
        }

        // Adding missing_score back gives exactly boost_stepps, so a score of 25 becomes 30 and
        // multiplier 1 becomes 2.
        var missing_score = boost_stepps - current_multiplier_score;
        var new_score = current_multiplier_score + missing_score;
        var new_multiplier = current_multiplier + 1;

        Scores.saveMultiplierScore(new_score, levelId);
	
	    UIInGameWnd inGameWnd = (UIInGameWnd)UIManager.GetInstance().GetWindowClass(UIWndConfigs.In_Game_Window, typeof(UIInGameWnd));
        // The score is saved whether or not the window exists; only the display update depends on
        // it being found and active.
        if (inGameWnd != null  && inGameWnd.gameObject.active)
            inGameWnd.BoostMultiplier(new_score, new_multiplier); 
    }

    [Serializable]
    public class BasketActionsListener : ActionListener
    {
        public BounsActions m_BA;

        public BasketActionsListener(BounsActions ba)
        {
            m_BA = ba;
        }

        /// <summary>
        /// Only the Scale action type is handled; obj must be a boxed Vector3, and an object must
        /// already be registered under BA_Basket.
        /// </summary>
        public override void Run(int actType, int actId, System.Object obj)
        {
            if (actType == (int)ObjectActions.Action_Type.Scale) {
                Vector3 curScale = (Vector3)obj;
                GameObject basket = m_BA.GetBouns(BA_Basket); 
                basket.transform.localScale = curScale;
            }
        }
    }

}
