/*
 * Plays a named clip through the component's legacy Animation shortcut; subclasses may override
 * this.
 */
using UnityEngine;

[System.Serializable]
public class ninja : MonoBehaviour
{
    public virtual void PlayAnimationClip(string anim) => animation.Play(anim);
}
