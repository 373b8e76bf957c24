/*
 * Holds powerup definitions in static tables and tracks which powerups are active. Power_Up maps
 * each type to a number, MULTIPLIER_COST lists five values, and Power_Up_Effect gives only the
 * magnet a resource path. Active flags live in one shared static hash that ResetPowerupStatus
 * clears and the m_..._active accessors read or set.
 */
using System;
using Utils = Boo.Lang.Runtime.RuntimeServices;

[Serializable]
public class PowerupDef {
	[Serializable]
	public enum Powerup_Type {
    	bigger_basket,
		cheat_sheet,
		magnet,
		multiplier,
		rewind,
		off_switch
	}
	
	[NonSerialized]
	public static Boo.Lang.Hash Power_Up = 
	    new Boo.Lang.Hash {
	        { Powerup_Type.bigger_basket, 20 },
	        { Powerup_Type.cheat_sheet, 35 },
	        { Powerup_Type.magnet, 150 },
	        { Powerup_Type.multiplier, 30 },
	        { Powerup_Type.rewind, 200 },
	        { Powerup_Type.off_switch, 75 }
	    };
	
	[NonSerialized]
	public static int[] MULTIPLIER_COST = { 30, 45, 60, 75, 90 };
	
	[NonSerialized]
	public static Boo.Lang.Hash Power_Up_Effect = 
	    new Boo.Lang.Hash {
	        { Powerup_Type.magnet, "hud/vacuum_particle" }
	    };
	
	[NonSerialized]
	static Boo.Lang.Hash Power_Up_Status = 
	    new Boo.Lang.Hash {
	        { Powerup_Type.bigger_basket, false },
	        { Powerup_Type.cheat_sheet, false },
	        { Powerup_Type.magnet, false },
	        { Powerup_Type.multiplier, false },
	        { Powerup_Type.rewind, false },
	        { Powerup_Type.off_switch, false }
	    };
	
	public static void ResetPowerupStatus() {
		// Six matches the enum's member count; the loop casts 0 to 5 back to Powerup_Type, so it
		// relies on the members keeping their default values in declaration order.
		const int N_Types = 6;
		for (int i = 0; i < N_Types; i++) {
			PowerupDef.Powerup_Type type = (PowerupDef.Powerup_Type)i;
			Power_Up_Status[type] = false;
		}
	
	}
	
	/// <summary>
	/// Acts as both getter and setter: a null argument only reads the multiplier flag, while a
	/// boxed bool is stored first, and the stored value is returned either way. The cheat sheet,
	/// magnet and bigger basket accessors follow the same pattern.
	/// </summary>
	public static bool m_multiplier_boost_active(object val) {
		if (!(Utils.EqualityOperator(val, null))) {
			Power_Up_Status[Powerup_Type.multiplier] = Utils.UnboxBoolean(val);
		}
		
		return Utils.UnboxBoolean(Power_Up_Status[Powerup_Type.multiplier]);
	}
	
	public static bool m_cheat_swipe_active(object val) {
		if (!(Utils.EqualityOperator(val, null))) {
			Power_Up_Status[Powerup_Type.cheat_sheet] = Utils.UnboxBoolean(val);
		}
		
		return Utils.UnboxBoolean(Power_Up_Status[Powerup_Type.cheat_sheet]);
	}
	
	public static bool m_replay_ready() {
		return false;
	}
	
	public static bool m_magnet_active(object val) {
		if (!(Utils.EqualityOperator(val, null))) {
			Power_Up_Status[Powerup_Type.magnet] = Utils.UnboxBoolean(val);
		}
		
		return Utils.UnboxBoolean(Power_Up_Status[Powerup_Type.magnet]);
	}
	
	public static bool m_basket_paused_by_powerup() {
		return false;
	}
	
	public static bool m_bigger_basket_active(object val) {
		if (!(Utils.EqualityOperator(val, null))) {
			Power_Up_Status[Powerup_Type.bigger_basket] = Utils.UnboxBoolean(val);
		}
		
		return Utils.UnboxBoolean(Power_Up_Status[Powerup_Type.bigger_basket]);
	}
	
	public static void UpdatePowerupStatus(Powerup_Type pt, bool active) {
		Power_Up_Status[pt] = active;
	}
}
