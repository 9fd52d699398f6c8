using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Saga;
using Saga.Common;
using Saga.Database.Entities;
using flowgraph;
using flowgraph.nodes.saga.battle.effects;
using flowgraph.nodes.saga.battle.events;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Action = Saga.Database.Entities.Action;

// The battle's panels, unit info and log in a battle scene, the dialogs opened through the PanelManager.
public class BattlePanelsTests
{
	BattleController controller;
	BattleHandler handler;
	BattlePanel panel;
	BattleSlotBase knight, priest, orc;
	GameObject ui;
	List<string> loaded = new List<string> ();

	// The knight (HP 40; STR 6, INT 2, DEX 4, VIT 4), the priest and an orc; a UI with a PanelManager.
	public BattlePanelsTests ()
	{
		// xUnit builds a new instance for each test, so every static the panels read is reset
		// here; otherwise values would carry over from the previous test.
		StandIn.Reset ();
		GameServer.Reset ();
		PlayerInfo.sharedInstance = new PlayerInfo ();
		PlayerInfo.timeDifference = TimeSpan.Zero;
		PanelManager.main = null;
		BuyPremiumPopUp.Instance = null;
		BattlePanelUnitInfo.LastSelectedUnit = null;
		UIPanelDefeat.overrideNextSceneId = string.Empty;
		TimeScaller.overrideEvents = false;
		R.Music = R.Sfx = true;
		// Scene 0 is "Map" and scene 1 is "PVE". Each load is recorded in "loaded", which the
		// tests compare in load order.
		StandIn.RegisterScene (0, "Map", () => loaded.Add ("Map"));
		StandIn.RegisterScene (1, "PVE", () => loaded.Add ("PVE"));
		GameObject battle = Scene.Object ("battle");
		handler = Scene.Add<BattleHandler> (battle);
		panel = Scene.Add<BattlePanel> (battle);
		Scene.Add<SoundManager> (battle);
		Scene.Add<GoogleAnaliticsComponent> (battle);
		controller = Scene.Add<BattleController> (battle, c => {
			c.battle = new BattleInfoBase ();
			c.battlePanel = panel;
			c.playerUnitsSlots = new[] { Part<Transform> (panel).gameObject, Part<Transform> (panel).gameObject };
			c.hostileMonstersSlots = new[] { Part<Transform> (panel).gameObject };
		});
		knight = Unit<BattleSlotUnit> (controller.playerUnitsSlots [0], new Unit { Name = "Knight", Skin = "knight", Level = 4, Race = "Human", Class = "Warrior",
			Strength = 6, Intelligence = 2, Dexterity = 4, Vitality = 4 });
		priest = Unit<BattleSlotUnit> (controller.playerUnitsSlots [1], new Unit { Name = "Priest", Skin = "priest", Race = "Human", Class = "Priest", Vitality = 2 });
		orc = Unit<BattleSlotMonster> (controller.hostileMonstersSlots [0], new Unit { Name = "Orc", Skin = "orc", Vitality = 1 });
		orc.relation = Relation.Enemy;
		// The battle object is activated only after the controller and all three slots are set up,
		// so its components start with the units already in place.
		battle.SetActive (true);
		ui = Scene.Object ("ui");
		Scene.Add<PanelManager> (ui);
	}

	/// <summary>
	/// Each unit gets one skill named "&lt;Name&gt; skill", with its skin as the icon. The unit
	/// info test expects "Knight skill", and the log looks up "knight" in the "skills" sprites.
	/// </summary>
	static T Unit<T> (GameObject place, Unit entity) where T : BattleSlotBase
	{
		entity.Skills.Add (new SkillInfo { Name = entity.Name + " skill", Icon = entity.Skin, mainAction = new Action () });
		T slot = Scene.Add<T> (Part<Transform> (place.transform).gameObject);
		slot.Initialize (entity, BalanceAsset.Instance);
		return slot;
	}

	// A child object with the component, its fields wired.
	static T Part<T> (Component parent) where T : Component
	{
		GameObject go = new GameObject (typeof (T).Name);
		go.transform.SetParent (parent.transform);
		// Every GameObject already has a Transform, so Part<Transform> reuses it instead of adding
		// a second one.
		return Wire (go.GetComponent<T> () ?? go.AddComponent<T> ());
	}

	// Sets each unset object or component field to a child object with it, as the prefab does, and the colour and sprite
	// lists; the inspector-hidden fields, the spawners' templates and the links up to the owning panel stay unset.
	static T Wire<T> (T c) where T : Component
	{
		// A spawner's fields are never wired here. Its prefab is set only by Template.
		foreach (FieldInfo f in c is UISpawner ? new FieldInfo[0] : c.GetType ().GetFields ()) {
			Type t = f.FieldType;
			// Colour and sprite arrays are always replaced, even when already set: two colours
			// (white, gray) and four empty sprite slots.
			if (t == typeof (Color[]) || t == typeof (Sprite[])) {
				f.SetValue (c, t == typeof (Color[]) ? new[] { Color.white, Color.gray } : (object)new Sprite[4]);
			}
			// Skipping these types keeps a wired child from building a second copy of a panel that
			// already owns it.
			if (f.GetValue (c) != null || f.IsDefined (typeof (HideInInspector)) || t != typeof (GameObject) && !typeof (Component).IsAssignableFrom (t)
				|| typeof (PanelDialog).IsAssignableFrom (t) || t == typeof (UISkillLogPanel) || t == typeof (BattlePanel)) {
				continue;
			}
			GameObject go = new GameObject (f.Name);
			go.transform.SetParent (c.transform);
			// An Image field gets the Image found after adding a SpriteWithMask. Any other
			// component is wired in turn.
			f.SetValue (c, t == typeof (GameObject) ? go : t == typeof (Image) ? go.AddComponent<SpriteWithMask> ().GetComponent<Image> () : (object)Wire (go.AddComponent (t)));
		}
		return c;
	}

	static T Template<T> (UISpawner spawner) where T : Component
	{
		// The prefab stays a child of the spawner, which is why Spawned leaves it out.
		spawner.prefab = Scene.Object (typeof (T).Name, spawner.transform);
		return Wire (spawner.prefab.AddComponent<T> ());
	}

	static List<T> Spawned<T> (UISpawner spawner) where T : Component
	{
		// Children are returned in order, without the prefab.
		return spawner.transform.Cast<Transform> ().Where (t => t.gameObject != spawner.prefab).Select (t => t.GetComponent<T> ()).ToList ();
	}

	static string[] Texts (params Text[] texts)
	{
		return texts.Select (t => t.text).ToArray ();
	}

	static void Sprites (string manager, params string[] names)
	{
		// The sprites carry only names, and the tests compare sprite names.
		new GameObject (manager).AddComponent<SpriteManager> ().sprites = names.Select (n => new Sprite { name = n }).ToArray ();
	}

	T Dialog<T> (string id) where T : PanelDialog
	{
		// The popUpId equals the id, so showDialog(id) finds this dialog.
		return Wire (Scene.Add<T> (Scene.Object (id, ui.transform), d => d.popUpId = id));
	}

	void Show (string id)
	{
		// PanelManager.main is null after the constructor, and the manager sits on "ui", so "ui"
		// is activated before main is used.
		ui.SetActive (true);
		PanelManager.main.showDialog (id);
	}

	[Fact]
	public void VictoryListsTheGainedItemsAndGoesToTheMapWhenClosed ()
	{
		Sprites ("consumables", "potion", "gem");
		controller.battle.ItemsGained.Add (new InventoryItemInfo { icon = "potion", itemCount = 2 });
		controller.battle.ItemsGained.Add (new InventoryItemInfo { icon = "gem", itemCount = 5 });
		PanelVictory victory = Dialog<PanelVictory> ("victory");
		Template<UIReward> (victory.rewardList);
		Show ("victory");
		// One reward row per gained item, in the order gained, reading "icon count".
		Assert.Equal (new[] { "potion 2", "gem 5" }, Spawned<UIReward> (victory.rewardList).Select (r => r.imageIcon.sprite.name + " " + r.textCount.text));
		// The dialog hides at once, but the map scene loads only on the next frame.
		victory.OnOk ();
		Assert.False (victory.gameObject.activeSelf);
		StandIn.Frame ();
		Assert.Equal (new[] { "Map" }, loaded);
	}

	[Fact]
	public void DefeatPanelsGoToTheMapOrTheOverrideSceneAndUIPanelDefeatHandsOnALostResult ()
	{
		UnityEngine.Object.DontDestroyOnLoad (ui); // the battle object is kept by its SoundManager
		PanelDefeat defeat = Dialog<PanelDefeat> ("defeat");
		UIPanelDefeat lost = Dialog<UIPanelDefeat> ("lost");
		// The key is set so the test can check that the lost panel removes it.
		UserPrefs.SetIntWithKey (UserPrefsKey.PveBattleAfterMapChange, 1);
		Show ("defeat");
		defeat.OnOk ();
		StandIn.Frame ();
		Show ("lost");
		lost.OnButtonNextPressed ();
		StandIn.Frame ();
		BattleResult result = (BattleResult)SceneManager.sharedManager.sceneData;
		Assert.Same (controller.battle, result.battleInfo);
		Assert.Equal (BattleCompletionState.BattleCompletedWithLost, result.battleCompletionState);
		Assert.False (UserPrefs.HasKey (UserPrefsKey.PveBattleAfterMapChange));
		// With the override set, the lost panel loads "PVE". Loads so far: defeat "Map", lost
		// "Map", lost again "PVE".
		UIPanelDefeat.overrideNextSceneId = "PVE";
		lost.OnButtonNextPressed ();
		StandIn.Frame ();
		Assert.Equal (new[] { "Map", "Map", "PVE" }, loaded);
	}

	[Fact]
	public void PauseOkHidesSurrenderShowsLeaveAndRestartReloadsTheBattle ()
	{
		PanelPauseMenu pause = Dialog<PanelPauseMenu> ("pause");
		PanelDialog leave = Dialog<PanelDialog> ("leave");
		Show ("pause");
		// OK only hides the pause menu; it does not open "leave".
		pause.OnOk ();
		Assert.False (pause.gameObject.activeSelf || leave.gameObject.activeSelf);
		Show ("pause");
		// Surrender hides the pause menu, shows the "leave" dialog and sets
		// TimeScaller.overrideEvents.
		pause.OnSurender ();
		Assert.True (!pause.gameObject.activeSelf && leave.gameObject.activeSelf && TimeScaller.overrideEvents);
		Show ("pause");
		pause.OnRestart ();
		StandIn.Frame ();
		Assert.Equal (new[] { "PVE" }, loaded);
	}

	[Fact]
	public void InventoryListsConsumablesAndEachUseCountsItUntilItLeavesTheList ()
	{
		Sprites ("consumables", "potion");
		// A count of 2 makes the loop run twice. The row shows 2, then 1 (3 - used).
		InventoryItemInfo potion = new InventoryItemInfo { itemID = "potion", name = "Potion", description = "Heals 8 HP", icon = "potion", itemCount = 2,
			itemType = RewardItemType.Consumable, skillInfo = new SkillInfo () };
		potion.skillInfo._userData = potion; // as the caster selection does with a selected item
		// The equipment item is never listed, so Single below finds only the potion.
		controller.battle.PlayerItems.AddRange (new[] { potion, new InventoryItemInfo { itemType = RewardItemType.Equipment } });
		UIPanelInventory inventory = Dialog<UIPanelInventory> ("inventory");
		UIPanelInventoryItem template = Template<UIPanelInventoryItem> (inventory.spawnerPanelsItems);
		template.gameObject.AddComponent<UnityEngine.UI.Button> ();
		for (int used = 1; used <= 2; used++) {
			Show ("inventory");
			StandIn.Frame ();
			UIPanelInventoryItem item = Spawned<UIPanelInventoryItem> (inventory.spawnerPanelsItems).Single ();
			Assert.Equal (new[] { "Potion", "Heals 8 HP", (3 - used).ToString () }, Texts (item.textTitle, item.textDescription, item.helperItem.textCount));
			Assert.True (item.helperItem.imageIcon.sprite.name == "potion" && !inventory.noPotions.activeSelf);
			// The click selects the potion and hides the inventory within the 0.1 s run.
			item.OnPointerClick (null);
			StandIn.Run (0.1f);
			Assert.True (!inventory.gameObject.activeSelf && controller.SelectedItem == potion);
			// Each performance adds one to the potion's ItemsUsed count and takes one from
			// itemCount. At 0 the potion leaves PlayerItems.
			handler.callSkillPerformed (null, knight, potion.skillInfo); // the item's skill performed
			Assert.Equal (used, controller.battle.ItemsUsed.Single (x => x.itemId == "potion").count);
			Assert.Equal (2 - used, potion.itemCount);
		}
		Assert.DoesNotContain (potion, controller.battle.PlayerItems);
		// With no consumables left, the list is empty and noPotions is shown.
		Show ("inventory");
		StandIn.Frame ();
		Assert.True (Spawned<UIPanelInventoryItem> (inventory.spawnerPanelsItems).Count == 0 && inventory.noPotions.activeSelf);
	}

	UIPanelReviveParty Revive (int gemsHad)
	{
		// The server always holds 25 gems. GemsHad is only the client's view, set per test against
		// a price of 10.
		GameServer.players ["p1"] = new GameServer.Player { id = "p1", gems = 25 };
		PlayerInfo.sharedInstance.playerId = "p1";
		controller.battle.GemsHad = gemsHad;
		controller.battle.PriceGemsResurrect = 10;
		UIPanelReviveParty revive = Dialog<UIPanelReviveParty> ("revive");
		Show ("revive");
		return revive;
	}

	[Fact]
	public void ReviveWithEnoughGemsSpendsThemOnTheServerAndAnswersOk ()
	{
		UIPanelReviveParty revive = Revive (25);
		Assert.Equal (new[] { "Revive your party for 10 gems?", "Revive", "25" }, Texts (revive.textDescription, revive.textRevive, revive.textHave));
		List<DialogResult> results = new List<DialogResult> ();
		revive.OnPanelResult += results.Add;
		revive.OnPushedRevive ();
		// The server's answer takes two frames to arrive.
		StandIn.Frames (2);
		Assert.Equal (new[] { DialogResult.OK }, results);
		Assert.False (revive.gameObject.activeSelf);
		// 25 - 10 = 15, in the battle, the status bar and the server alike.
		Assert.Equal (new[] { 15, 15, 15 }, new[] { controller.battle.GemsHad, AE.PlayerData.StatusBarInfo.gems, GameServer.players ["p1"].gems });
	}

	[Fact]
	public void ReviveWithoutEnoughGemsOpensTheShopAndStillLacksThemWhenItSoldNothing ()
	{
		GameObject shop = Scene.Object ("shop");
		Scene.Add<AEPopup> (shop, p => p.id = "shop");
		Scene.Add<BuyPremiumPopUp> (shop);
		GameObject content = Scene.Object ("content", shop.transform);
		shop.SetActive (true);
		// 5 gems is below the price of 10, so Revive opens the shop instead of asking the server.
		UIPanelReviveParty revive = Revive (5);
		revive.OnPushedRevive ();
		Assert.True (content.activeSelf);
		Assert.False (revive.buttonRevive.interactable || revive.buttonClose.interactable);
		// The text is cleared so the check below proves it was rewritten when the shop closed.
		revive.textRevive.text = string.Empty;
		shop.GetComponent<AEPopup> ().Hide (); // the user closes the shop
		Assert.True (revive.buttonRevive.interactable && revive.buttonClose.interactable && revive.gameObject.activeSelf);
		Assert.Equal (new[] { "You do not have enough gems to revive your party", "5" }, Texts (revive.textRevive, revive.textHave));
		StandIn.Frames (2);
		// Nothing was bought, so the server still holds 25 gems.
		Assert.Equal (25, GameServer.players ["p1"].gems);
	}

	[Fact]
	public void AReviveTheServerRefusesOpensTheNetworkErrorPanelNotTheCallback ()
	{
		UIPanelNetworkError error = Dialog<UIPanelNetworkError> (SagaRequestHandler.NetworkErrorPopUpId);
		UIPanelReviveParty revive = Revive (25);
		// The client believes it has 25 gems, but the server holds only 5, so the server refuses
		// the spend.
		GameServer.players ["p1"].gems = 5;
		revive.OnPushedRevive ();
		StandIn.Frames (2);
		Assert.True (error.gameObject.activeSelf && revive.gameObject.activeSelf);
		Assert.DoesNotContain (StandIn.Logs, l => l.StartsWith ("Exception"));
		// Nothing is spent on either side.
		Assert.Equal (new[] { 25, 5 }, new[] { controller.battle.GemsHad, GameServer.players ["p1"].gems });
		error.callPanelOnResult (DialogResult.OK);
		Assert.False (error.gameObject.activeSelf);
	}

	[Fact]
	public void OptionsCycleTheSpeedExceptInATutorialToggleTheRestAndSaveThem ()
	{
		UIPanelOptions options = Dialog<UIPanelOptions> ("options");
		options.battlePanel = panel;
		Func<string[]> values = () => Texts (options.textSpeedValue, options.textAutoSkipValue, options.textMusicValue, options.textSfxValue);
		Show ("options");
		// Defaults: speed Normal, auto skip Off, music On, sfx On.
		Assert.Equal (new[] { "Normal", "Off", "On", "On" }, values ());
		options.OnBattleSpeedValueChanged ();
		options.OnAutoSkipValueChanged ();
		options.OnBattleMusicValueChanged ();
		options.OnBattleSfxValueChanged ();
		Assert.Equal (new[] { "Fast", "On", "Off", "Off" }, values ());
		Assert.True (SoundManager.sharedManager.music.source.mute && !SoundManager.sharedManager.sfx.enabled);
		// The statics are set back to true before loading, so the false values checked below come
		// from the saved settings.
		R.Music = R.Sfx = true;
		PlayerInfo saved = new PlayerInfo ();
		saved.Load ();
		// Speed 1 is shown as "Fast".
		Assert.Equal (new object[] { 1, true, false, false }, new object[] { saved.settings.speed, saved.settings.autoSkip, R.Music, R.Sfx });
		// Speed has two values, so a third change wraps back to Normal.
		options.OnBattleSpeedValueChanged ();
		Assert.Equal ("Normal", options.textSpeedValue.text);

		// Speed is left at Fast, so the tutorial check shows it being forced back to 0.
		options.OnBattleSpeedValueChanged ();
		options.hideDialog ();
		panel.overrideFlags = BattlePanel.PanelFlags.Tutorial;
		Show ("options");
		Assert.True (values () [0] == "Normal" && PlayerInfo.sharedInstance.settings.speed == 0 && !options.buttonOptionSpeed.interactable);
	}

	/// <summary>
	/// Persistent actions get a two-hour duration, applied the given number of hours ago. One hour
	/// ago leaves 00:59:59; three hours ago has already ended. Instant actions get no duration.
	/// </summary>
	static Effect Effect (Action action, string title, double appliedHoursAgo = 0)
	{
		action.importActionDerivedData (new SkillInfo { Name = title, Description = title });
		if (action.AsPersistentAction != null) {
			action.Type = SkillTypes.Persistent;
			action.AsPersistentAction.AppliedOn = DateTime.Now.AddHours (-appliedHoursAgo);
			action.AsPersistentAction.RealDuration = TimeSpan.FromHours (2);
		}
		return new Effect { action = action, effectType = ActionType.ActivateInstantly };
	}

	[Fact]
	public void UnitInfoShowsTheTappedUnitWithItsStatsTabsAndEquipmentAndStepsThroughTheHeroes ()
	{
		Sprites ("equipment", "helm");
		Sprites ("eq_slots", "armor");
		Sprite thumbnail = new Sprite ();
		// The thumbnail is loaded from "CommonsMilestoneAssets/" plus the unit's skin.
		StandIn.RegisterResource ("CommonsMilestoneAssets/knight", thumbnail);
		controller.battle.PlayerItems.Add (new InventoryItemInfo { Id = "e1", name = "Iron Helm", icon = "helm", level = 3, rarity = Rarity.Common,
			skillInfo = new SkillInfo { actions = { new Action { Power = 5 } } } });
		// HEAD shows item e1's "helm" sprite. BODY shows the "armor" sprite from "eq_slots".
		knight.Entity.EquippedItems.Add (new EquippmentInfo { ItemID = "e1", Slot = EquippmentSlot.HEAD });
		knight.Entity.EquippedItems.Add (new EquippmentInfo { ItemID = "", Slot = EquippmentSlot.BODY, equippmentType = EquippmentType.ARMOR });
		// The HP image fills with the lost share: 1 - 30/40 = 0.25.
		knight.statsActual.HP = 30;
		// Actual vs base: STR 8 vs 6 shows lime "+2", INT 3 vs 2 lime "+1", DEX 2 vs 4 red "-2".
		// VIT is unchanged and shows just "4".
		knight.statsActual.ActualSTR = 8;
		knight.statsActual.ActualDEX = 2;
		knight.statsActual.ActualINT = 3;
		// shown: a running persistent effect and an instant one once; not: an ended persistent one
		knight.effects.AddRange (new[] { Effect (new PersistentAction (), "Blessing", 1), Effect (new PersistentAction (), "Faded", 3),
			Effect (new Action (), "Stunned"), Effect (new Action (), "Stunned") });
		UIPanelUnitInfo info = Dialog<UIPanelUnitInfo> ("unitInfo");
		info.statsLabels = new[] { Part<Text> (info), Part<Text> (info), Part<Text> (info), Part<Text> (info) };
		info.tabPages = new[] { Part<Toggle> (info), Part<Toggle> (info), Part<Toggle> (info) };
		Array.ForEach (info.tabPages, t => Part<Text> (t));
		info.equippment = new UIEquippmentItemHelper[6];
		for (int i = 0; i < 6; i++) {
			info.equippment [i] = Part<UIEquippmentItemHelper> (info);
			info.equippment [i].sendMessageClicked = info.gameObject;
			info.equippment [i].idxToSend = i;
		}
		Template<UISkillInfo> (info.spawnerSkills);
		Template<ItemStatHelper> (info.equippmentInfoHelper.equippmentStats);
		BattlePanelUnitInfo button = Scene.Add<BattlePanelUnitInfo> (Scene.Object ("unitInfoButton"));
		button.gameObject.SetActive (true);
		ui.SetActive (true);
		StandIn.Frame ();
		controller.SelectCaster (knight);
		button.OnPointerClick (null);

		Assert.Equal (new[] { "Knight", "4", "30", "/40", "txt_race_human_nam", "txt_class_warrior" },
			Texts (info.textUnitTitle, info.textUnitLevel, info.textHP, info.textHPTotal, info.textRace, info.textClass));
		Assert.Equal (new[] { "6<color=lime> (+2)</color>", "2<color=lime> (+1)</color>", "4<color=red> (-2)</color>", "4" }, Texts (info.textSTR, info.textINT, info.textDEX, info.textVIT));
		// STR is the highest stat, base or actual, so its label alone gets the "highest" colour.
		Color highest = new Color (1, 190f / 255f, 17f / 255f, 1), other = new Color (251f / 255f, 214f / 255f, 151f / 255f, 1);
		Assert.Equal (new[] { highest, other, other, other }, info.statsLabels.Select (l => l.color));
		Assert.Equal (0.25f, info.imageUnitHp.fillAmount);
		Assert.Same (thumbnail, info.imageUnitThumbnail.sprite);
		Assert.Equal (new[] { true, false, true }, info.tabPages.Select (t => t.interactable));
		List<UISkillInfo> effects = Spawned<UISkillInfo> (info.spawnerSkills);
		// "Faded" has ended and is not listed. "Stunned" was added twice but is listed once.
		Assert.Equal (new[] { "Blessing", "Stunned" }, effects.Select (s => s.textSkillTitle.text));
		Assert.Equal ("00:59:59", effects [0].textTime.text);
		// Tab 0 lists the unit's skills instead of its effects.
		info.OnToggleChanged (0);
		StandIn.Frame ();
		Assert.Equal (new[] { "Knight skill" }, Spawned<UISkillInfo> (info.spawnerSkills).Select (s => s.textSkillTitle.text));

		Assert.Equal (new[] { "helm", "armor" }, info.equippment.Take (2).Select (e => e.imageIcon.sprite.name));
		// Only the two filled slots show an icon.
		Assert.Equal (new[] { true, true, false, false, false, false }, info.equippment.Select (e => e.imageIcon.enabled));
		// Selecting a slot swaps the stats panel for the item panel. "+5 HP" comes from the item's
		// action of power 5.
		info.equippment [0].OnPointerClick (null);
		PanelEquippmentInfoHelper item = info.equippmentInfoHelper;
		Assert.True (item.gameObject.activeSelf && info.equippment [0].imageSelected.gameObject.activeSelf && !info.panelStats.activeSelf);
		Assert.Equal (new[] { "Iron Helm", "LVL 3", "+5 HP" }, Texts (item.textEquippmentName, item.textEquippmentLevel, Spawned<ItemStatHelper> (item.equippmentStats) [0].textStat));

		// With two heroes, stepping wraps around: right from knight gives priest, left gives
		// knight, left again gives priest.
		info.OnPushedRight ();
		string right = info.textUnitTitle.text;
		info.OnPushedLeft ();
		info.OnPushedLeft ();
		Assert.Equal (new[] { "Priest", "Priest" }, new[] { right, info.textUnitTitle.text });
	}

	// The battle log as its prefab has it, with the sprites it shows, started.
	UISkillLogPanel Log ()
	{
		Sprites ("skills", "knight");
		Sprites ("consumables", "potion");
		Sprites ("characters", "knight", "priest");
		Sprites ("monsters-thumbnails", "orc");
		UISkillLogPanel log = Wire (Scene.Add<UISkillLogPanel> (Scene.Object ("log")));
		// The item template's link back to the log is set by hand, because Wire leaves it unset.
		Template<UISkillLogItem> (log.spawner).panel = log;
		UILogUnitActionsItem targetTemplate = Template<UILogUnitActionsItem> (log.panelDescription.actionsItem.spawnerTargets);
		// The dead marker starts hidden, so the check on the orc proves that a kill shows it.
		targetTemplate.imageDead.gameObject.SetActive (false);
		Template<Text> (targetTemplate.spawnerActions);
		Template<Text> (Template<UICasterTargetEffectItem> (log.panelEffects.spawnerItems).spawnerActions);
		log.gameObject.SetActive (true);
		StandIn.Frame ();
		return log;
	}

	[Fact]
	public void BattleLogAddsAnEntryPerEventAndATapShowsTheCasterAndTheActionsOnEachTarget ()
	{
		UISkillLogPanel log = Log ();
		// A conditional action before any turn makes the first "Effects" entry.
		handler.callActionPerformed (priest, knight, new Action (), SkillPerformFlag.Conditional, 3); // a passive effect as the battle starts
		handler.callTurnChanged (Relation.Player);
		handler.callSkillPerformStarted (knight, orc, knight.Skills [0]);
		handler.callActionPerformed (knight, orc, new Action (), SkillPerformFlag.Critical, -12);
		handler.callActionPerformed (knight, orc, new Action { Effect = SkillEffects.BackTransition }, 0, 0);
		handler.callActionPerformed (knight, orc, new Action { Effect = SkillEffects.Freeze }, 0, 0);
		handler.callActionPerformed (knight, orc, new Action (), SkillPerformFlag.Killed, -5);
		handler.callSkillPerformed (knight, orc, knight.Skills [0]);
		handler.callSkillMissed (orc, knight, orc.Skills [0]);
		SkillInfo potion = new SkillInfo { _userData = new InventoryItemInfo { name = "Potion", icon = "potion" } };
		handler.callSkillPerformStarted (null, knight, potion);
		handler.callActionPerformed (null, knight, new Action (), 0, 8);
		handler.callSkillPerformed (null, knight, potion);
		handler.callTurnChanged (Relation.Enemy);
		handler.callTurnEnded (Relation.Enemy);
		// The condition's trigger appears in brackets after the action text.
		handler.callActionPerformed (priest, knight, new Action { _userData = new ActionCondition { trigger = "TurnStarted" } }, SkillPerformFlag.Conditional, 2);
		handler.callTurnStarted (Relation.Player);

		List<UISkillLogItem> entries = Spawned<UISkillLogItem> (log.spawner);
		// Six entries: the opening effect, knight's skill, orc's miss, the potion, the enemy turn
		// change, and the turn-start effect.
		Assert.Equal ("Effects Skill Skill Item TurnChanged Effects", string.Join (" ", entries.Select (e => e.type)));
		Assert.Equal (new[] { Color.white, Color.cyan, Color.red, Color.cyan, Color.red, Color.white }, entries.Select (e => e.imageFrame.color));
		Assert.Equal (new[] { false, false, true, false, false, false }, entries.Select (e => e.imageKilled.gameObject.activeSelf)); // the miss

		entries [1].OnPointerClick (null);
		UICasterTargetActionsItem detail = log.panelDescription.actionsItem;
		Assert.True (log.panelDescription.gameObject.activeSelf && log.imageFade.gameObject.activeSelf);
		Assert.Equal (new[] { "Knight skill", "knight" }, new[] { log.panelDescription.textTitle.text, detail.unitCaster.imageIcon.sprite.name });
		UILogUnitActionsItem target = Spawned<UILogUnitActionsItem> (detail.spawnerTargets).Single ();
		Assert.Equal ("orc", target.imageIcon.sprite.name);
		Assert.True (target.imageDead.gameObject.activeSelf);
		// "critical" follows a critical hit, BackTransition reads "Move back", and the kill shows
		// only the -5 that was dealt.
		Assert.Equal (new[] { "<color=red>-12</color> Change HP critical", "Move back", "Freeze HP", "<color=red>-5</color> Change HP " }, Texts (Spawned<Text> (target.spawnerActions).ToArray ()));

		entries [3].OnPointerClick (null);
		Assert.Equal (new[] { "Potion", "potion" }, new[] { log.panelDescription.textTitle.text, detail.unitCaster.imageIcon.sprite.name });

		entries [5].OnPointerClick (null);
		Assert.True (log.panelEffects.gameObject.activeSelf && !log.panelDescription.gameObject.activeSelf);
		UICasterTargetEffectItem effect = Spawned<UICasterTargetEffectItem> (log.panelEffects.spawnerItems).Single ();
		Assert.Equal (new[] { "priest", "knight" }, new[] { effect.unitCaster.imageIcon.sprite.name, effect.unitTarget.imageIcon.sprite.name });
		Assert.Equal (new[] { "<color=green>2</color> Change HP [TurnStarted]" }, Texts (Spawned<Text> (effect.spawnerActions).ToArray ()));
	}

	[Fact]
	public void AnEffectTickBetweenTurnsIsLoggedUnderItsCaster ()
	{
		UISkillLogPanel log = Log ();
		// A self perk of power 2 gives the knight an effect. It ticks when active effects are
		// applied before the turn start.
		knight.Entity.Perks.Add (new SkillInfo { mainAction = new Action { Relation = Relation.Self, Power = 2 } });
		knight.inintializePerksAndEquippment (controller.AllSlots);
		Graph graph = ScriptableObject.CreateInstance<Graph> ();
		graph.link (graph.add (new ApplyActiveEffects ()), "Sync", graph.add (new SendTurnStarted ()), "Sync");
		FlowgraphTests.Run (graph);
		StandIn.Frame ();
		Spawned<UISkillLogItem> (log.spawner).Single ().OnPointerClick (null);
		UICasterTargetEffectItem effect = Spawned<UICasterTargetEffectItem> (log.panelEffects.spawnerItems).Single ();
		Assert.Equal (new[] { "knight", "knight" }, new[] { effect.unitCaster.imageIcon.sprite.name, effect.unitTarget.imageIcon.sprite.name });
	}
}
