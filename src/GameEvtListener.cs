/*
 * Event handlers, each an EvtListener subclass that turns a boxed payload into a call on the game
 * singletons. The score handlers unbox an int, save it under the current level id and forward it
 * to the in-game window. The collision, splash and rewind handlers take a v3f position, EndFlight
 * takes a bool, and HalfDurPassed ignores its payload.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class GameEvtListener : object
{
    [Serializable]
    public class PlaySound : EvtListener
    {
        public PlaySound()
        {}

        public override void run(System.Object payload) 
        {   
            // The payload's ToString result is used as the sound name.
            SoundManager.GetInstance().PlaySound(payload.ToString());
        }
    }

    [Serializable]
    public class UpdateBestScore : EvtListener
    {
        public UpdateBestScore() {}

        public override void run(System.Object payload) 
        {
            var level = GameManager.GetSingleton().GetCurLevelId();
            // The payload must be a boxed value that RuntimeServices can convert to an int.
            var score = RuntimeServices.UnboxInt32(payload);

            Scores.saveBest(score, level);

            // Saving happens before this check, so the score is stored even when no in-game window
            // exists; DontRequireReceiver keeps SendMessage from logging an error when no
            // component handles SetBestScore.
            GameObject inGameWnd = UIManager.GetInstance().GetWindow(UIWndConfigs.In_Game_Window);
            if (inGameWnd)
                inGameWnd.SendMessage("SetBestScore", score, SendMessageOptions.DontRequireReceiver);          
        }
    }

    [Serializable]
    public class UpdateScore : EvtListener
    {
        public UpdateScore() {}

        public override void run(System.Object payload) 
        {
            var level = GameManager.GetSingleton().GetCurLevelId();
            var score = RuntimeServices.UnboxInt32(payload);

            Scores.saveCurrent(score, level);

            // As with the best score, storage is updated first and the window is optional.
            GameObject inGameWnd = UIManager.GetInstance().GetWindow(UIWndConfigs.In_Game_Window);
            if (inGameWnd)
                inGameWnd.SendMessage("SetCurScore", score, SendMessageOptions.DontRequireReceiver);           
        }
    }


    [Serializable]
    public class DestroyOnCollision : EvtListener
    {
        public DestroyOnCollision() {}

        public override void run(System.Object payload)
        {
            // A direct cast, so a payload that is not a v3f throws here rather than reaching the
            // scene manager.
            var data = (v3f)payload;
            GameManager.GetSingleton().GetSceneManager().DestroyPaper(data);
        }
    }

    [Serializable]
    public class BounceWaterSplash : EvtListener
    {
        public BounceWaterSplash() {}

        public override void run(System.Object payload)
        {
            var data = (v3f)payload;
            GameManager.GetSingleton().GetSceneManager().CheckWaterSplash(data);
        }
    }

	
    [Serializable]
    public class StartNewTurn : EvtListener
    {
        public StartNewTurn() {}

        /// <summary>
        /// A positive score stores the level's wind speed and direction; zero or less resets
        /// only the direction to the default, leaving the last speed saved.
        /// </summary>
        public override void run(System.Object payload) 
        {
            var score = RuntimeServices.UnboxInt32(payload);

            var level = GameManager.GetSingleton().GetCurLevel();
            if (score > 0){
                Settings.saveLastWindSpeed(level.m_wind_accel_rate, level.L_ID);
		        Settings.saveLastWindDir(level.m_active_wind, level.L_ID);
            } else
                Settings.saveLastWindDir(Settings.DefaultLastWindDir, level.L_ID);

            // The basket is reset for every score value, after the wind settings are saved.
            var sm = GameManager.GetSingleton().GetSceneManager();
            sm.ResetDefaultBasket();
        }
    }


    [Serializable]
    public class EndFlight : EvtListener
    {
        public EndFlight() {}
	
        public override void run(System.Object payload) 
        {
            // The payload must be a boxed bool telling OnEndFlight whether the flight bounced.
            var bounce = RuntimeServices.UnboxBoolean(payload);

            var sm = GameManager.GetSingleton().GetSceneManager();
            sm.OnEndFlight(bounce);
        }
    }

    [Serializable]
    public class RecordUpdated : EvtListener
    {
        public RecordUpdated() {}

        public override void run(System.Object payload) 
        {             
            var sm = GameManager.GetSingleton().GetSceneManager();	
            // Uses as, so a payload of another type reaches setRewindStartPos as null instead of
            // throwing.
            sm.setRewindStartPos(payload as v3f);
        }
    }

    [Serializable]
    public class HalfDurPassed : EvtListener
    {
        public HalfDurPassed() {}

        public override void run(System.Object payload) 
        {	
            // The payload is unused; the event only swaps the camera order.
            var sm = GameManager.GetSingleton().GetSceneManager();
            sm.ExchangeCamereOrder();
        }
    }
}
