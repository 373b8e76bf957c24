/*
 * Keeps one shared SoundManager that builds AudioSource objects under a sound_root node and plays
 * or stops them by name. InitStaticSounds builds static sounds under a static child, and
 * InitLevelSound rebuilds per-level sounds under a dymanic child, adding the throw object's hit
 * sound and the level's loop. Both sets live in hashtables from name to AudioSource, and PlaySound
 * and StopSound look in the dynamic table before the static one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;
using Utils = Boo.Lang.Runtime.RuntimeServices;

[Serializable]
public class SoundManager {
	/// <summary>
	/// Parent of both group nodes, created lazily by createRootNodeObject under the root object
	/// passed to the first init call.
	/// </summary>
	GameObject _soundRootObj;
	GameObject _staticRootObj;
	GameObject _dynamicRootObj;
	Hashtable m_staticSounds;
	Hashtable m_dynamicSounds;
	
	[NonSerialized]
	static SoundManager m_instance;
	
	/// <summary>
	/// Created on first use and never reset here, so every caller shares the same tables and nodes.
	/// </summary>
	public static SoundManager GetInstance() {
		if (Utils.EqualityOperator(m_instance, null)) {
			m_instance = new SoundManager();
		}
		
		return m_instance;
	}
	
	public SoundManager() {
		m_staticSounds = new Hashtable();
		m_dynamicSounds = new Hashtable();
	}
	
	public virtual void InitLevelSound(Level newLevel, int objType, GameObject rootObj) {
		// Clears the old per-level sounds first; because RemoveDymanicSounds sets _dynamicRootObj
		// to null, the check below creates a fresh dymanic node on every call.
		RemoveDymanicSounds();
		// rootObj is only used when sound_root does not exist yet; later calls keep the first
		// parent.
		GameObject soundRoot = createRootNodeObject(rootObj);
		if (_dynamicRootObj == null) {
			_dynamicRootObj = new GameObject("dymanic");
			_dynamicRootObj.transform.parent = soundRoot.transform;
			_dynamicRootObj.transform.localPosition = Vector3.zero;
		}
		
		createDynamicSounds(_dynamicRootObj);
		// An empty hit sound path skips this entry. If SN_obj_hit also names a shared sound, the
		// entry set here overwrites it in the table.
		string soundPrefab = ThrowObjDefs.object_info[objType].hitsoundPrefab;
		GameObject soundGO = null;
		if ( UnityScript.Lang.Extensions.get_length(soundPrefab) > 0 ) {
			soundGO = (UnityEngine.Object.Instantiate(((GameObject)(Resources.Load(soundPrefab, typeof(GameObject))))) as GameObject);
			soundGO.transform.parent = _dynamicRootObj.transform;
			m_dynamicSounds[SoundConfig.SN_obj_hit] = ((soundGO.GetComponent(typeof(AudioSource))) as AudioSource);
		}
		
		// A null or empty loop path leaves no dynamic SN_Screen_BG entry.
		if ( newLevel.m_info.sounds.loop != null && UnityScript.Lang.Extensions.get_length(newLevel.m_info.sounds.loop) > 0 ) {
			soundGO = (UnityEngine.Object.Instantiate(((GameObject)(Resources.Load(newLevel.m_info.sounds.loop, typeof(GameObject))))) as GameObject);
			soundGO.transform.parent = _dynamicRootObj.transform;
			m_dynamicSounds[SoundConfig.SN_Screen_BG] = ((soundGO.GetComponent(typeof(AudioSource))) as AudioSource);
		}
	}
	
	public virtual void InitStaticSounds(GameObject rootObj) {
		RemoveStaticSounds();
		GameObject soundRoot = createRootNodeObject(rootObj);
		if (_staticRootObj == null) {
			_staticRootObj = new GameObject("static");
			_staticRootObj.transform.parent = soundRoot.transform;
			_staticRootObj.transform.localPosition = Vector3.zero;
		}
		
		createStaticSounds(_staticRootObj);
	}
	
	public virtual void RemoveDymanicSounds() {
		if (_dynamicRootObj != null) {
			// Destroying the node also destroys every sound object parented under it, so only the
			// table needs clearing afterwards.
			UnityEngine.Object.Destroy(_dynamicRootObj);
			_dynamicRootObj = null;
		}
		
		m_dynamicSounds.Clear();
	}
	
	public virtual void RemoveStaticSounds() {
		if (_staticRootObj != null) {
			UnityEngine.Object.Destroy(_staticRootObj);
			_staticRootObj = null;
		}
		
		m_staticSounds.Clear();
	}

	/// <summary>
	/// Destroying sound_root takes both group nodes with it, so their fields are only nulled; the
	/// next init call rebuilds the whole tree.
	/// </summary>
	public virtual void RemoveAllSound() {
		if (_soundRootObj != null) {
			UnityEngine.Object.Destroy(_soundRootObj);
			_soundRootObj = null;
		}
		_dynamicRootObj = null;
		_staticRootObj = null;
		m_staticSounds.Clear();
		m_dynamicSounds.Clear();
	}

	GameObject createRootNodeObject(GameObject rootObj) {
		if (_soundRootObj == null) {
			_soundRootObj = new GameObject("sound_root");
			_soundRootObj.transform.parent = rootObj.transform;
			_soundRootObj.transform.localPosition = Vector3.zero;
		}
		
		return _soundRootObj;
	}
	
	void createDynamicSounds(GameObject rootObj) {
		// Each row of the two-column table is a name, then a prefab path; the instantiated
		// object's AudioSource is stored under that name, replacing any earlier entry with the
		// same name.
		for (int i = 0; i < SoundConfig.SharedSounds.GetLength(0); i++) {
			string soundName = SoundConfig.SharedSounds[i, 0];
			string prefab = SoundConfig.SharedSounds[i, 1];
			
			GameObject soundGO = (UnityEngine.Object.Instantiate(((GameObject)(Resources.Load(prefab, typeof(GameObject))))) as GameObject);
			soundGO.transform.parent = rootObj.transform;
			soundGO.transform.localPosition = Vector3.zero;
			m_dynamicSounds[soundName] = ((soundGO.GetComponent(typeof(AudioSource))) as AudioSource);
		}
	}
	
	void createStaticSounds(GameObject rootObj) {
		for (int i = 0; i < SoundConfig.StaticSounds.GetLength(0); i++) {
			string soundName = SoundConfig.StaticSounds[i, 0];
			string prefab = SoundConfig.StaticSounds[i, 1];
			
			GameObject soundGO = (UnityEngine.Object.Instantiate(((GameObject)(Resources.Load(prefab, typeof(GameObject))))) as GameObject);
			soundGO.transform.parent = rootObj.transform;
			soundGO.transform.localPosition = Vector3.zero;
			m_staticSounds[soundName] = ((soundGO.GetComponent(typeof(AudioSource))) as AudioSource);
		}
	}

	void createOffscreenSound(Level newLevel, GameObject rootObj) {
		int i = 0;
		
		string prefab = null;
		GameObject soundGO = null;
		// Create the sound object for offscreen sound left
		for (i = 0; i < UnityScript.Lang.Extensions.get_length(newLevel.m_info.sounds.offscreen_left); i++) {
			prefab = newLevel.m_info.sounds.offscreen_left[i];
			if ( prefab != null && prefab.Length > 0 ) {
				soundGO = (UnityEngine.Object.Instantiate(((GameObject)(Resources.Load(prefab, typeof(GameObject))))) as GameObject);
				soundGO.transform.parent = rootObj.transform;
				m_dynamicSounds[Utils.op_Addition(SoundConfig.SN_offscreen_left_prefix, i)] = ((soundGO.GetComponent(typeof(AudioSource))) as AudioSource);
			}
		}
		
		// Create the sound object for offscreen sound right
		for (i = 0; i < UnityScript.Lang.Extensions.get_length(newLevel.m_info.sounds.offscreen_right); i++) {
			prefab = newLevel.m_info.sounds.offscreen_right[i];
			if ( prefab != null && prefab.Length > 0 ) {
				soundGO = (UnityEngine.Object.Instantiate(((GameObject)(Resources.Load(prefab, typeof(GameObject))))) as GameObject);
				soundGO.transform.parent = rootObj.transform;
				m_dynamicSounds[Utils.op_Addition(SoundConfig.SN_offscreen_right_prefix, i)] = ((soundGO.GetComponent(typeof(AudioSource))) as AudioSource);
			}
		}
	}
	
	public virtual void PlaySound(string soundName) {
		AudioSource sound = null;
		// A name present in both tables resolves to the dynamic sound, and unknown names do
		// nothing. The Unity truth test skips entries whose object was destroyed or that had no
		// AudioSource.
		if (m_dynamicSounds.ContainsKey(soundName)) {
			sound = ((m_dynamicSounds[soundName]) as AudioSource);
			if (sound) {
				sound.Play();
			}
		} else if (m_staticSounds.ContainsKey(soundName)) {
			sound = ((m_staticSounds[soundName]) as AudioSource);
			if (sound) {
				sound.Play();
			}
		}
	}
	
	public virtual void StopSound(string soundName) {
		AudioSource sound = null;
		if (m_dynamicSounds.ContainsKey(soundName)) {
			sound = ((m_dynamicSounds[soundName]) as AudioSource);
			if (sound) {
				sound.Stop();
			}
		} else if (m_staticSounds.ContainsKey(soundName)) {
			sound = ((m_staticSounds[soundName]) as AudioSource);
			if (sound) {
				sound.Stop();
			}
		}
	}
	
	public virtual void ChangeObjectHitSound(int objType) {
		string soundPath = ThrowObjDefs.object_info[objType].hitsoundPrefab;
		ChangeDynamicSound(SoundConfig.SN_obj_hit, soundPath);
	}
	
	/// <summary>
	/// Destroys the current source for soundName and, when soundPath is not empty, loads a
	/// replacement under the dymanic node, so an empty path just removes the sound. It needs
	/// InitLevelSound to have run first, because the new object is parented to _dynamicRootObj.
	/// </summary>
	public virtual void ChangeDynamicSound(string soundName, string soundPath) {
		// A missing name reads as null from the Hashtable, so nothing is destroyed.
		AudioSource sound = ((m_dynamicSounds[soundName]) as AudioSource);
		if (sound) {
			UnityEngine.Object.Destroy(sound.gameObject);
			m_dynamicSounds.Remove(soundName);
		}
		
		if (UnityScript.Lang.Extensions.get_length(soundPath) > 0) {
			GameObject soundGO = (UnityEngine.Object.Instantiate(((GameObject)(Resources.Load(soundPath, typeof(GameObject))))) as GameObject);
			soundGO.transform.parent = _dynamicRootObj.transform;
			m_dynamicSounds[soundName] = ((soundGO.GetComponent(typeof(AudioSource))) as AudioSource);
		}
	}
}
