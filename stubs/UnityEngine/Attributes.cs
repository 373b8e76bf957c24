// Stand-in for Unity's script attributes and small enums (UnityEngine): SerializeField,
// ExecuteInEditMode, SendMessageOptions, Space and HideFlags.
using System;

namespace UnityEngine
{
    /// <summary>A non-public field Instantiate copies and a prefab may set.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    /// <summary>Marks a script that runs in the editor too; no effect here (there is no editor).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public enum Space { World = 0, Self = 1 }

    [Flags]
    public enum HideFlags
    {
        HideAndDontSave = 13
    }
}
