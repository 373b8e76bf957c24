/*
 * Records which shop items are owned and which one is selected, in PlayerPrefs; an owned item's
 * key holds 1, and a missing key reads as 0.
 */
using System;
using UnityEngine;
using Utils = Boo.Lang.Runtime.RuntimeServices;

[Serializable]
public class ShopStore {
	
	[NonSerialized]
	static string keyForItemSelected = "item_selected";
	
	static string keyForItem(int itemId) {
		return Utils.op_Addition("item_", itemId);
	}
	
	public static int readItem(int itemId) {
		return PlayerPrefs.GetInt(keyForItem(itemId), 0);
	}
	
	public static void saveItem(int itemId) {
		PlayerPrefs.SetInt(keyForItem(itemId), 1);
	}
	
	public static int readSelect() {
		return PlayerPrefs.GetInt(keyForItemSelected, 0);
	}
	
	public static void saveSelect(int itemId) {
		PlayerPrefs.SetInt(keyForItemSelected, itemId);
	}
	
	public static void removeRecords() {
		PlayerPrefs.DeleteKey(keyForItemSelected);
		{
			int i = 0;
			// Only ids 0 up to NUM_OBJECTS - 1 are cleared, so ownership saved under larger ids
			// stays.
			for ( ; i < ThrowObjDefs.NUM_OBJECTS; i++) {
				PlayerPrefs.DeleteKey(keyForItem(i));
			}
			
		}
		
	}
}
