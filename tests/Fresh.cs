using UnityEngine;

/// <summary>
/// In-process games: a clean engine and saved data, the definition tables, and the game's manager
/// awake (its singleton set) but without its start-up sequence: it stays disabled, so Start never
/// subscribes the events again (a game process subscribes them once).
/// </summary>
static class Fresh
{
	public static GameManager Game()
	{
		Engine.Reset();
		PlayerPrefs.FilePath = Host.NewPrefs();
		LevelDefs.initializeData();
		ThrowObjDefs.initializeData();
		PowerupDef.ResetPowerupStatus();
		GameObject obj = new GameObject("GameManager");
		obj.active = false;
		GameManager game = (GameManager)obj.AddComponent(typeof(GameManager));
		game._sceneManager = (SceneManager)obj.AddComponent(typeof(SceneManager));
		game.enabled = false;
		obj.active = true;
		return game;
	}

	/// <summary>The level as the main menu starts it: scene and in-game window built.</summary>
	public static GameManager InLevel(int levelId)
	{
		GameManager game = Game();
		game.StartLevel(levelId);
		game.LateUpdate();
		return game;
	}
}
