/*
 * Plays a looping sprite-sheet animation by moving the main texture's UV offset through a grid of
 * frames. SetupAmin must run first to fill the offsets; until then the frame count is 0 and Update
 * does nothing. Afterwards Update steps through the offsets over m_duration seconds.
 */
using UnityEngine;

[System.Serializable]
	public class SpriteAmin : MonoBehaviour {
		private int m_current_frame;
		private float m_duration;
		private float m_elapsed;
		private int m_frame_count; 
		private v2f m_frame_size;
		private Texture2D m_texture;
		private UnityScript.Lang.Array m_uvOffset = new UnityScript.Lang.Array();
		private bool m_tile;
   
		// Use this for initialization
		public virtual void  Start (){
			//if set via script or editor
			if (m_texture == null)
			 	m_texture = (Texture2D)renderer.material.GetTexture("_MainTex");
		}
		
		// Update is called once per frame
		public virtual void  Update (){
			if (m_frame_count == 0)
				return;
			if (m_duration > 0){
				m_elapsed +=Time.deltaTime;
				if (m_elapsed >=m_duration)
					m_elapsed -= m_duration;
				// The frame is the elapsed fraction times the count, capped at the last frame. For
				// example, with duration 1 and eight frames, 0.3 s elapsed gives 2.4, so frame 2.
				m_current_frame = (int)System.Math.Min(m_elapsed/m_duration*m_frame_count, m_frame_count-1);
				renderer.material.SetTextureOffset("_MainTex", (Vector2)m_uvOffset[m_current_frame]);
			}
		}
		public virtual void  SetupAmin (v2i frameSize, float duration, int frameCount ){
			if (m_texture == null)
			 	m_texture = (Texture2D)renderer.material.GetTexture("_MainTex");
			v2i textureSize = new v2i(m_texture.width, m_texture.height);
			m_duration = duration;
			
			// A zero frame size means the whole texture is one frame. For example, a 256 by 128
			// texture with 64 by 64 frames gives four columns, two rows and eight frames; frame 5
			// is row 1, column 1, at offset (0.25, 0.5).
			if (!frameSize.equalsZero())
				m_frame_size = new v2f(frameSize.x, frameSize.y);
			else
				m_frame_size = new v2f(textureSize.x, textureSize.y);
			int tileCol = (int)System.Math.Max(textureSize.x/m_frame_size.x, 1);
			int tileRow = (int)System.Math.Max(textureSize.y/m_frame_size.y, 1);

			if (frameCount > 0)
				m_frame_count = frameCount;
				else
			 		m_frame_count = tileCol * tileRow;
			 for (var i = 0; i< m_frame_count; i++){
				int row = i / tileCol;
				int col = i % tileCol;
				float u = col*m_frame_size.x/textureSize.x;
				float v = row*m_frame_size.y/textureSize.y;
				m_uvOffset[i] = new Vector2(u, v);
			 }
		}

		
		public virtual void  Main (){}

}
