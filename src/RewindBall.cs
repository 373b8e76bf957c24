/*
 * Plays a thrown ball backwards. The ball object first moves to a middle point, then flies along a
 * reversed release velocity under two gravity vectors, shrinking with depth, and finally control
 * is handed back to the draggable paper. Callers call setAppearance, setStartPos and prep before
 * activate, then tick every frame until isRunning turns false. activate queues a short eased move
 * and a callback; tick runs that queue and starts the flight once the callback has set the active
 * flag.
 */
using UnityEngine;
using System;

[System.Serializable]
	public class RewindBall {
		[System.Serializable]
		public class RewindActionsListener : ActionListener{
			private GameObject move_obj;
			private int m_paperType = 0;
			public RewindActionsListener(GameObject obj, int paperType){
				move_obj = obj;
				m_paperType = paperType;
			}
			override public void Run (int actType, int actId, object obj) {
				//MOVE_ACTION
				if (actType == (int)ObjectActions.Action_Type.Move)
				{
					Vector3 return_vector = (Vector3)obj;
					// The position reported by the move is pushed back in z by the paper type's
					// distance_added plus 100 before it is applied.
					return_vector.z += (ThrowObjDefs.object_info[m_paperType].distance_added + 100);
					move_obj.transform.position = return_vector;
				}
				
			}
			
		}
		
		private class ActivateCallback : Boo.Lang.ICallable {
			private RewindBall m_owner;
			public ActivateCallback(RewindBall owner){
				m_owner = owner;
			}
			public object Call (object[] args){
				m_owner.setActive(true);
				return null;
			}
		}
		
		private Vector3 m_starting_pos;
		private Vector3 m_mid_pos;
		private float m_time;
		private Vector2 m_g_up;
		private Vector2 m_g_down;
		private float m_basket_z;
		private bool m_active;
		private Vector3 m_velocity;
		private bool m_next_ball_removed = false;
		private bool m_on_fire = false;
		private UnityScript.Lang.Array m_actionArray = new UnityScript.Lang.Array();
		private RewindActionsListener m_actionListener  	;
		private float HALF_BALL_DUR = Level.BALL_DUR*0.5f;
		private Vector3 m_scale = Vector3.one;
		private Vector3 m_location = Vector3.zero;
		private bool m_shot_in_progress = false;
		
		private GameObject m_ball_object;
		private PaperAmin m_paperAmin;
		private int m_paperType;
		private bool m_bounce;
		private float m_clipTime;
		private int m_frameCount;

 		public RewindBall() 
		{
			
		}
		
		private Vector3 GetVector3(v3f v) {
			return new Vector3(v.x, v.y, v.z);
		}
		private Vector2 GetVector2(v2f v) {
			return new Vector2(v.x, v.y);
		}
		public virtual void  setAppearance (GameObject _ball, PaperAmin pa, int paperType ){
			m_ball_object = _ball;
			m_paperAmin = pa;
			m_paperType = paperType;
			m_frameCount = 0;
			if(m_paperAmin != null)
				m_frameCount = m_paperAmin.GetFrameCount();
		}
		
		public virtual void  setStartPos (v3f start_pos, float scale ){
			m_starting_pos = GetVector3(start_pos);
			m_scale = new Vector3(scale, scale, 1);
		}

		public virtual void  activate (){
				m_actionListener  = new RewindActionsListener(m_ball_object, m_paperType);
				// Without a bounce the ball starts at the middle point, so the queued move covers
				// no distance.
				if (!m_bounce)
					m_starting_pos = m_mid_pos;
				
				m_ball_object.transform.position = m_starting_pos;
				m_ball_object.transform.localScale = m_scale;
		   		m_location = m_mid_pos;
				m_shot_in_progress = true;

				Boo.Lang.ICallable activateCallback = new ActivateCallback(this);
			
				m_actionArray.Clear();
				m_actionArray.Add(new ObjectActions.MoveAction(0.3f, iTween.EaseType.easeInQuad, m_starting_pos, m_mid_pos, m_actionListener));
				// This near-instant action runs after the 0.3 s move and calls setActive(true),
				// which lets tick begin the flight.
				m_actionArray.Add(new ObjectActions.LuaAction(0.0001f, activateCallback));
				if(!m_ball_object.active)
					m_ball_object.SetActiveRecursively(true);
		}
		public virtual void  prep (v3f mid_pos, float release_time, v2f g_up, v2f g_down, v3f release_velocity, float basket_z, bool bounce ){
			m_mid_pos = this.GetVector3(mid_pos);
			m_time = release_time;
			m_g_up = this.GetVector2(g_up);
			m_g_down = this.GetVector2(g_down);
			// Negated so the ball travels back along its release path in the opposite direction.
			m_velocity = -1 * this.GetVector3(release_velocity);
			m_basket_z = basket_z;
			m_bounce = bounce;
		}
		
		public virtual void  tick (float dt ){
			if (!m_shot_in_progress) 
				return;
			if(m_actionArray.Count > 0)
				ObjectActions.IteratorActionArray(m_actionArray, dt);
			if (!m_active)
				return;
			if(m_paperAmin != null && m_frameCount > 0)
			{
				// The sheet advances 16 frames per second of Time.deltaTime, independent of dt.
				// For example, after 0.5 s m_clipTime is 8, and with 16 frames the modulo selects
				// frame 8, wrapping back to frame 0 after 1 s.
				m_clipTime += Time.deltaTime*16;
				int break_frame = (int) (m_clipTime%m_frameCount);
				m_paperAmin.UpdateFrame(break_frame);	
			}
			m_time -= dt;
			// Phases are chosen by remaining time. Above half of Level.BALL_DUR, m_g_down is
			// applied. From there down to 0.05 s, m_g_up is applied and the paper is asked once to
			// slide its next ball down. At 0.05 s or less the rewind ends. Casting from Vector2
			// gives the gravity a z of 0, so it bends only x and y.
			if (m_time > HALF_BALL_DUR){
				m_velocity += (Vector3)(m_g_down*dt);
			} else if (m_time > .05f){
				if (!m_next_ball_removed){
					slideBallDown();
					m_next_ball_removed=true;
				}
					
				
				m_velocity += (Vector3)(m_g_up*dt);
				
			} else
			{
				
				endTossRewind();
			}
			
				
			
			Vector3 new_location = m_location + m_velocity*dt;
			var new_scale = scaleAtDepth(new_location.z);
			m_location = new_location;
			m_scale = new Vector3(new_scale, new_scale, 1);
			m_ball_object.transform.position =  new_location;
			m_ball_object.transform.localScale = m_scale;
		
		}
		
		private void  setActive (bool  active ){
			m_active = active;
		}

		private void slideBallDown(){
			GameManager.GetSingleton().GetSceneManager().GetDragablePaper().slideBallDown();
		}
		private void  endTossRewind (){
			m_active = false;
			m_shot_in_progress = false;
			replaceBall();
			m_next_ball_removed=false;
			m_ball_object.SetActiveRecursively(false);
			m_clipTime = 0;
		}
		
		public virtual bool  isRunning (){
			return m_shot_in_progress;
		}
		
		private void replaceBall(){
			GameManager.GetSingleton().GetSceneManager().GetDragablePaper().replaceBall();
		}
		private float scaleAtDepth(float ball_z){
			// Scale falls linearly with depth: with m_basket_z 7, z 0 gives 1 and z 5 gives 1 -
			// 5/10 = 0.5. m_basket_z must not be -3.
			return 1-(ball_z/(m_basket_z+3));
	} 
}
