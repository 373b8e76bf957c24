/*
 * These in-process tests call the store window's handlers directly on a `Fresh` level-0 game, and
 * read back the popup text, saved points, owned items and level flags. Each power-up click first
 * clears the popup, so an empty result means the power-up was bought. Between steps
 * `OnStartFlight` spends whatever power-ups are active, so the next one is judged on its own.
 */
using UnityEngine;
using Xunit;

/// <summary>The store's availability rules, messages and charges, in a level 0 game with the store opened as the game does.</summary>
public class StoreRuleTests
{
	/// <summary>
	/// Power-up button ids, counted from 1.
	/// </summary>
	const string Basket = "1", CheatSheet = "2", Magnet = "3", Multiplier = "4", Rewind = "5", OffSwitch = "6";

	static UIStoreWnd Open()
	{
		// The game is paused first because that is the state the store is opened in.
		GameManager.GetSingleton().PausePlayScene();
		return (UIStoreWnd)UIManager.GetInstance().GetWindowClass(UIWndConfigs.Store_Window, typeof(UIStoreWnd));
	}

	/// <summary>Clicks a power-up button; returns the popup's text, empty when it was bought.</summary>
	static string PowerUp(string id)
	{
		UIStoreWnd store = Open();
		store.popupPanelText.text = "";
		store.OnClickPowerup(store.transform.Find("powerups/" + id).gameObject);
		return store.popupPanelText.text;
	}

	static string Item(UIStoreWnd store, string id)
	{
		store.popupPanelText.text = "";
		// Item ids are button numbers; ShopStore indexes them from 0, so item "3" is readItem(2).
		store.OnClickItem(store.transform.Find("items/" + id).gameObject);
		return store.popupPanelText.text;
	}

	[Fact]
	public void PowerUpsRefuseWhatIsActiveOrConflictingAndChargeTheirPrice()
	{
		GameManager game = Fresh.InLevel(0);
		Level level = game.GetCurLevel();
		SceneManager scene = game.GetSceneManager();
		// Some wind is set so the off switch has something to turn off.
		level.setWind(3f, 0);
		Scores.savePoints(1000, 0);

		Assert.Equal("no shot to rewind", PowerUp(Rewind));
		// Marks that a shot exists, so the only refusal left for the rewind is the multiplier
		// conflict.
		level.m_has_one_shot = true;
		Assert.Equal("", PowerUp(Multiplier));
		Assert.Equal(970, Scores.readPoints());
		Assert.Equal("cannot rewind if multiplier", PowerUp(Rewind));
		scene.OnStartFlight();

		Assert.Equal("", PowerUp(CheatSheet));
		Assert.Equal(935, Scores.readPoints());
		Assert.Equal("finger path already visible", PowerUp(CheatSheet));
		Assert.Equal("no rewind if finger path", PowerUp(Rewind));
		scene.OnStartFlight();

		Assert.Equal("", PowerUp(Magnet));
		// The magnet costs 150: 935 − 150 = 785.
		Assert.Equal(785, Scores.readPoints());
		Assert.True(level.m_magnet_active);
		Assert.Equal("magnet already active", PowerUp(Magnet));
		Assert.Equal("swipe not needed with magnet", PowerUp(CheatSheet));
		Assert.Equal("off switch not needed with magnet", PowerUp(OffSwitch));
		scene.OnStartFlight();

		Assert.Equal("", PowerUp(OffSwitch));
		Assert.Equal(710, Scores.readPoints());
		Assert.Equal(0f, level.getWindSpeed());
		Assert.Equal("wind already off", PowerUp(OffSwitch));

		// The bigger basket costs 20 and scales the basket to 1.5; a second try is refused and
		// costs nothing.
		Assert.Equal("", PowerUp(Basket));
		Assert.Equal(690, Scores.readPoints());
		Assert.Equal(1.5f, level.m_defaultBasket);
		Assert.Equal("basket already bigger", PowerUp(Basket));
		Assert.Equal(690, Scores.readPoints());
	}

	[Fact]
	public void MultiplierCostsByTierUpToItsMaximumAndShortPointsBuyNothing()
	{
		GameManager game = Fresh.InLevel(0);
		Scores.savePoints(100, 0);
		Scores.saveMultiplierScore(14, 0);

		// At a multiplier score of 14 the multiplier costs 90 (100 → 10) and raises the score to
		// 20, the most it can reach.
		Assert.Equal("", PowerUp(Multiplier));
		Assert.Equal(10, Scores.readPoints());
		Assert.Equal(20, Scores.readMultiplierScore(0));
		Assert.Equal("multiplier is at maximum", PowerUp(Multiplier));

		// With 10 points the basket is refused, and nothing changes: no flag, no scale and no
		// charge.
		Assert.Equal("Not enough Paper Points", PowerUp(Basket));
		Assert.False(PowerupDef.m_bigger_basket_active(null));
		Assert.Equal(1f, game.GetCurLevel().m_defaultBasket);
		Assert.Equal(10, Scores.readPoints());
	}

	[Fact]
	public void LockedItemsAskTheirPriceAndBuyingUnlocksSelectsAndCharges()
	{
		GameManager game = Fresh.InLevel(0);
		Scores.savePoints(250, 0);

		UIStoreWnd store = Open();
		Assert.Equal("Buy this item for 200 Paper Points?", Item(store, "3"));
		Assert.True(store.popupPanelAnim.gameObject.active);
		Assert.Equal("Not enough Paper Points", Item(store, "7"));
		// Confirming after the refusal for item 7 must buy neither item 7 nor the item 3 asked
		// about before it.
		store.OnBuyItem();
		Assert.Equal(0, ShopStore.readItem(2));
		Assert.Equal(0, ShopStore.readItem(6));
		Assert.Equal(250, Scores.readPoints());

		store = Open();
		Item(store, "3");
		// The points drop below the 200 price between the question and the confirmation, so the
		// purchase is checked again when it is confirmed.
		Scores.savePoints(150, 0);
		store.OnBuyItem();
		Assert.Equal(0, ShopStore.readItem(2));
		Assert.Equal(150, Scores.readPoints());

		Scores.savePoints(250, 0);
		store = Open();
		Item(store, "3");
		store.OnBuyItem();
		// 250 − 200 = 50; the purchase unlocks the item, selects it, swaps the paper object for it
		// and closes the store.
		Assert.Equal(1, ShopStore.readItem(2));
		Assert.Equal(2, ShopStore.readSelect());
		Assert.Equal(50, Scores.readPoints());
		Assert.Equal(2, game.GetSceneManager().GetDragablePaper().GetObjectType());
		Assert.False(UIManager.GetInstance().IsVisible(UIWndConfigs.Store_Window));

		store = Open();
		// Owned items switch the selection at no charge and show no popup.
		Assert.Equal("", Item(store, "1"));
		Assert.Equal(0, ShopStore.readSelect());
		store = Open();
		Assert.Equal("", Item(store, "3"));
		Assert.Equal(2, ShopStore.readSelect());
		Assert.Equal(50, Scores.readPoints());
	}
}
