using System;
using UnityEngine;

/// <summary>
/// The seven throwable objects: item 0, the free paper, and the six store items.
/// </summary>
[Serializable]
public class ThrowObjDefs
{
    [Serializable]
    public class ObjectInfo
    {
        public string prefab;
        /// <summary>
        /// Empty: the object has no hit sound.
        /// </summary>
        public string hitsoundPrefab;
        /// <summary>
        /// White: no tint.
        /// </summary>
        public Color color;
        /// <summary>
        /// A mesh object spins by rotation during the flight (zero takes Paper's default spin); the
        /// others are flipbooks.
        /// </summary>
        public bool isMeshObj;
        public Vector3 rotation;
        /// <summary>
        /// Depth added once the object is past the basket, so it shows behind it.
        /// </summary>
        public float distance_added;
        public bool destroy_on_collision;
        /// <summary>
        /// How far the wind carries the object: 1 the full drift, less for heavier objects.
        /// </summary>
        public float wind_effectiveness;
        public int price;
    }

    public const int NUM_OBJECTS = 7;

    [NonSerialized]
    public static ObjectInfo[] object_info;

    public static void initializeData()
    {
        object_info = new ObjectInfo[NUM_OBJECTS];
        // prefab, hit sound, color, mesh, rotation, distance added, destroy on collision, wind, price
        object_info[0] = createObject("objects/paper", "", Color.white, false, Vector3.zero, 1f, false, 1f, 0);
        object_info[1] = createObject("objects/item_1", "", new Color(0.55f, 0.75f, 1f, 1f), false, Vector3.zero, 1f, false, 1f, 100);
        object_info[2] = createObject("objects/item_2", "", Color.white, true, new Vector3(720f, 180f, 0f), 2f, false, 0.8f, 200);
        object_info[3] = createObject("objects/item_3", "", Color.white, true, Vector3.zero, 2f, false, 0.9f, 300);
        object_info[4] = createObject("objects/item_4", "sounds/hit_glass", Color.white, true, new Vector3(360f, 90f, 0f), 2f, true, 0.7f, 500);
        object_info[5] = createObject("objects/item_5", "", Color.white, false, Vector3.zero, 1f, false, 0.4f, 750);
        object_info[6] = createObject("objects/item_6", "", Color.white, true, new Vector3(540f, 0f, 0f), 2f, false, 0.25f, 1000);
    }

    private static ObjectInfo createObject(string prefab, string hitsoundPrefab, Color color, bool isMeshObj, Vector3 rotation, float distanceAdded, bool destroyOnCollision, float windEffectiveness, int price)
    {
        ObjectInfo info = new ObjectInfo();
        info.prefab = prefab;
        info.hitsoundPrefab = hitsoundPrefab;
        info.color = color;
        info.isMeshObj = isMeshObj;
        info.rotation = rotation;
        info.distance_added = distanceAdded;
        info.destroy_on_collision = destroyOnCollision;
        info.wind_effectiveness = windEffectiveness;
        info.price = price;
        return info;
    }
}
