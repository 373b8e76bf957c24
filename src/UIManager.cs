/*
 * Keeps one shared registry of UI windows keyed by name, creating each from a prefab whose
 * resource path comes from UIWndConfigs.WND_PREFAB and parenting it under a ui_root object made on
 * first use. Callers create or open windows by name, then show, hide, query visibility or fetch a
 * component through the same key. Lookups find only windows made by CreateWindow, since that is
 * the one path into the table.
 */
using Boo.Lang.Runtime;

using System;
using UnityEngine;
using boolean = System.Boolean;
using UnityScript.Lang;
using System.Collections;

[Serializable]
public class UIManager
{
    private Hashtable m_windows;
    /// <summary>
    /// Created by the first successful CreateWindow and shared by every later window.
    /// </summary>
    private GameObject m_uiRootObj;
    
    [NonSerialized]
    private static UIManager m_instance;
    
    public UIManager()
    {
        m_windows = new Hashtable();
    }
    
    public static UIManager GetInstance()
    {
        // Created on first request and reused afterwards.
        if (Equals(m_instance, null)) m_instance = new UIManager();
        
        return m_instance;
    }
    
    private void AddWindow(GameObject wndObj)
    {
        // A second window under the same name replaces the earlier entry.
        m_windows[wndObj.name] = wndObj;
    }
    
    public virtual GameObject GetWindow(string wndName)
    {
        return (GameObject) m_windows[wndName];
    }
    
    public virtual Component GetWindowClass(string wndName, Type classType)
    {
        GameObject wndObj = GetWindow(wndName);
        
        // Unity's bool conversion is false for missing or destroyed objects, so GetComponent runs
        // only on a live window.
        return (!(bool)wndObj) ? null : wndObj.GetComponent(classType);
    }
    
    public virtual GameObject CreateWindow(string wndName)
    {
        try {
            string szPrefabName = (string) UIWndConfigs.WND_PREFAB[wndName];
            
            // An unknown window name reads as null from the table and returns before any load.
            if (szPrefabName == null || szPrefabName.Length == 0) return null;
            
            // If Resources.Load finds nothing, Instantiate receives null and throws
            // ArgumentException, which the catch below logs and turns into null.
            GameObject wndObj = (GameObject) UnityEngine.Object.Instantiate((GameObject)UnityEngine.Resources.Load(szPrefabName, typeof(GameObject)));
            
            if (wndObj != null) {
                if (m_uiRootObj == null) {
                    m_uiRootObj = new GameObject("ui_root"); 
                    m_uiRootObj.transform.localPosition = Vector3.zero;
                    m_uiRootObj.transform.localScale = Vector3.one;
                }
                
                wndObj.transform.parent = m_uiRootObj.transform;
                // Renamed before AddWindow because AddWindow keys by name; otherwise the instance
                // name carries the "(Clone)" suffix and lookups by wndName would miss.
                wndObj.name = wndName;//fix the issue about (Clone) of all windows should hide
                this.AddWindow(wndObj);
            }
            
            return wndObj;
            
        } catch (ArgumentException e) {
            
            Debug.Log(e.ToString());
            return null;
        }
    }
    
    public virtual boolean ShowWindow(string wndName, boolean visible)
    {
        GameObject wndObj = GetWindow(wndName);
        
        if ((bool)wndObj) {
            // Toggles only when the state differs; true means the window exists, not that anything
            // changed.
            if (wndObj.active != visible) wndObj.SetActiveRecursively(visible);
            return true;
        }
        
        return false;
    }
    
    public virtual boolean OpenWindow(string wndName, boolean createWnd) {
        // Without createWnd only an existing window can be shown.
        if (!createWnd) return ShowWindow(wndName, true);
        
        GameObject wndObj = GetWindow(wndName);
        
        // An absent window is instantiated rather than shown, and true is returned.
        if (wndObj == null) {
            this.CreateWindow(wndName);
            return true;
        }
        
        return ShowWindow(wndName, true);
    }
    
    public virtual boolean IsVisible(string wndName)
    {
        GameObject wndObj = GetWindow(wndName);
        
        // False for unknown or destroyed windows as well as hidden ones.
        return (bool)wndObj && wndObj.active;
    }
    
}
