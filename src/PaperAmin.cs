/*
 * Selects one cell of a sprite-sheet texture on this object's material by setting the main
 * texture's UV offset and scale from a fixed table of frames. A caller reads the frame count,
 * picks an index and calls UpdateFrame each tick. Start and Update do nothing here, so the shown
 * frame changes only when a caller drives it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
    public class PaperAmin : MonoBehaviour {
        /// <summary>
        /// Frame table: each entry holds a name, a UV offset and a UV size of 0.2 by 0.25, so the
        /// sheet is read as five columns by four rows. Frames 0 to 14 run left to right along the
        /// rows at y 0.75, 0.5 and 0.25, and frame 15 sits at the left of the bottom row. Some
        /// offsets are stored as the int 0 rather than a float.
        /// </summary>
        private Hashtable[] _uv_coords 	 = new Hashtable[]{
			//first frame
		    new Hashtable() 
			{
				{"name", "frame0"},
				{"offset", new Hashtable(){{"x", 0}, {"y", 0.75f}}},
				{"size", new Hashtable(){{"x", 0.2f}, {"y", 0.25f}}}
			},
			new Hashtable() 
			{
				{"name", "frame1"},
				{"offset", new Hashtable(){{"x", 0.2f}, {"y", 0.75f}}},
				{"size", new Hashtable(){{"x", 0.2f}, {"y", 0.25f}}}
			},
			new Hashtable() 
			{
				{"name", "frame2"},
				{"offset", new Hashtable(){{"x", 0.4f}, {"y", 0.75f}}},
				{"size", new Hashtable(){{"x", 0.2f}, {"y", 0.25f}}}
			},
			new Hashtable() 
			{
				{"name", "frame3"},
				{"offset", new Hashtable(){{"x", 0.6f}, {"y", 0.75f}}},
				{"size", new Hashtable(){{"x", 0.2f}, {"y", 0.25f}}}
			},
			new Hashtable() 
			{
				{"name", "frame4"},
				{"offset", new Hashtable(){{"x", 0.8f}, {"y", 0.75f}}},
				{"size", new Hashtable(){{"x", 0.2f}, {"y", 0.25f}}}
			},
			new Hashtable() 
			{
				{"name", "frame5"},
				{"offset", new Hashtable(){{"x", 0}, {"y", 0.5f}}},
				{"size", new Hashtable(){{"x", 0.2f}, {"y", 0.25f}}}
			},
			new Hashtable() 
			{
				{"name", "frame6"},
				{"offset", new Hashtable(){{"x", 0.2f}, {"y", 0.5f}}},
				{"size", new Hashtable(){{"x", 0.2f}, {"y", 0.25f}}}
			},
			new Hashtable() 
			{
				{"name", "frame7"},
				{"offset", new Hashtable(){{"x", 0.4f}, {"y", 0.5f}}},
				{"size", new Hashtable(){{"x", 0.2f}, {"y", 0.25f}}}
			},
			new Hashtable() 
			{
				{"name", "frame8"},
				{"offset", new Hashtable(){{"x", 0.6f}, {"y", 0.5f}}},
				{"size", new Hashtable(){{"x", 0.2f}, {"y", 0.25f}}}
			},
			new Hashtable() 
			{
				{"name", "frame9"},
				{"offset", new Hashtable(){{"x", 0.8f}, {"y", 0.5f}}},
				{"size", new Hashtable(){{"x", 0.2f}, {"y", 0.25f}}}
			},
			new Hashtable() 
			{
				{"name", "frame10"},
				{"offset", new Hashtable(){{"x", 0}, {"y", 0.25f}}},
				{"size", new Hashtable(){{"x", 0.2f}, {"y", 0.25f}}}
			},
			new Hashtable() 
			{
				{"name", "frame11"},
				{"offset", new Hashtable(){{"x", 0.2f}, {"y", 0.25f}}},
				{"size", new Hashtable(){{"x", 0.2f}, {"y", 0.25f}}}
			},
			new Hashtable() 
			{
				{"name", "frame12"},
				{"offset", new Hashtable(){{"x", 0.4f}, {"y", 0.25f}}},
				{"size", new Hashtable(){{"x", 0.2f}, {"y", 0.25f}}}
			},
			new Hashtable() 
			{
				{"name", "frame13"},
				{"offset", new Hashtable(){{"x", 0.6f}, {"y", 0.25f}}},
				{"size", new Hashtable(){{"x", 0.2f}, {"y", 0.25f}}}
			},
			new Hashtable() 
			{
				{"name", "frame14"},
				{"offset", new Hashtable(){{"x", 0.8f}, {"y", 0.25f}}},
				{"size", new Hashtable(){{"x", 0.2f}, {"y", 0.25f}}}
			},
			new Hashtable() 
			{
				{"name", "frame15"},
				{"offset", new Hashtable(){{"x", 0f}, {"y", 0f}}},
				{"size", new Hashtable(){{"x", 0.2f}, {"y", 0.25f}}}
			}
    	};
		/// <summary>
		/// Scratch vector reused for both the offset and the scale. Vector2 is a struct, so each
		/// SetTexture call receives its own copy.
		/// </summary>
		private Vector2 _dumyVector2;
		
		
		// Use this for initialization
		public virtual void  Start (){
		
		}
		
		// Update is called once per frame
		public virtual void  Update (){
		
		}
		
		public virtual int  GetFrameCount (){
			return _uv_coords.Length;
		}
		
		public virtual void  UpdateFrame (int currFrame ){
      		// currFrame must lie from 0 to GetFrameCount() - 1; any other index makes the array
      		// access throw.
      		Hashtable offset = (_uv_coords[currFrame]["offset"] as Hashtable);
       
      		// Convert.ToSingle is needed because some table entries are boxed ints, which a direct
      		// float unboxing cast would reject at run time.
      		_dumyVector2.x = System.Convert.ToSingle(offset["x"]);
    		_dumyVector2.y = System.Convert.ToSingle(offset["y"]);
    		
   			renderer.material.SetTextureOffset ("_MainTex", _dumyVector2); 

    		Hashtable size = (_uv_coords[currFrame]["size"] as Hashtable);
    		_dumyVector2.x = System.Convert.ToSingle(size["x"]);
    		_dumyVector2.y = System.Convert.ToSingle(size["y"]);
    		
            renderer.material.SetTextureScale ("_MainTex", _dumyVector2); 
		}
		
		public virtual void  Main (){}

}
