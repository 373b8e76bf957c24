/*
 * Swaps a button between its enabled and disabled sprites and turns its input on or off, through
 * the UIButton when one is assigned or else through this object's collider.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;
using Boo.Lang;
using Utils = Boo.Lang.Runtime.RuntimeServices;
	
	[Serializable]
	public class ComEnabledButton : MonoBehaviour {
		public UISprite _enabledSprite;
		
		public UISprite _disabledSprite;
		
		public UISprite _highLightSprite;
		
		public UIButton _uiButton;
		
		public virtual void Start() {
		}
		
		public virtual void Update() {
		}
		
		/// <summary>
		/// The enabled and disabled sprites must be assigned; the highlight sprite is optional and
		/// follows the enabled state.
		/// </summary>
		public virtual void SetEnabled(bool enabled) {
			_enabledSprite.gameObject.active = enabled;
			_disabledSprite.gameObject.active = !(enabled);
			if (_highLightSprite != null) {
				_highLightSprite.gameObject.active = enabled;
			}
			
			if (_uiButton != null) {
				// The tween target follows the visible sprite, so hover and press effects act on
				// whichever sprite is shown.
				_uiButton.tweenTarget = !(enabled) ? _disabledSprite.gameObject : _enabledSprite.gameObject;
				_uiButton.isEnabled = enabled;
			} else {
				gameObject.collider.enabled = enabled;
			}
			
		}
		
		public virtual void Main() {
		}
	}
