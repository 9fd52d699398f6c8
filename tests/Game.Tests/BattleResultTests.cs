using System.Linq;
using AE;
using flowgraph;
using flowgraph.nodes.saga.cloud;
using Saga.Common;
using Saga.Database.Entities;
using UnityEngine;
using Xunit;

public class BattleResultTests
{
	BattleController controller;
	BattleSlotBase knight, priest, orc;
	SceneMap map;
	Count values = new Count (), finished = new Count (), failed = new Count ();
	/// <summary>
	/// The server's record for p1; tests read the stored battle, items, quests and sub-quest from
	/// it, and the player-info lookup returns its level, 7.
	/// </summary>
	GameServer.Player player = new GameServer.Player { id = "p1", userId = "u1", level = 7 };

	[FlowgraphInput ("Sync")]
	class Count : Node
	{
		public int synced;

		/// <summary>
		/// Each sync adds one, so a count shows how often a linked output fired.
		/// </summary>
		public void Sync ()
		{
			synced++;
		}
	}

	// A battle scene as a host builds it, with the map and the sound manager: the player "p1" on quest "q1",
	// sub-quest "q1.2"; the knight (HP 30) lost 5 HP and killed twice, the priest is dead, the orc lives.
	public BattleResultTests ()
	{
		StandIn.Reset ();
		// The server and the player singleton are reset for each test, so no record from an
		// earlier test remains.
		GameServer.Reset ();
		GameServer.players ["p1"] = player;
		PlayerInfo.sharedInstance = new PlayerInfo { playerId = "p1" };
		IScene.CurrentScene = null;
		GameObject go = Scene.Object ("battle");
		map = Scene.Add<SceneMap> (go);
		Scene.Add<SoundManager> (go);
		GameObject[] heroes = { Place (go), Place (go) };
		GameObject[] monsters = { Place (go) };
		controller = Scene.Add<BattleController> (go, c => {
			c.battle = new BattleInfoBase { PlayerId = "p1", MainQuestId = "q1", SubQuestId = "q1.2", Floor = 2, GemsGained = 3, GemsBought = 1, Experience = 40 };
			c.playerUnitsSlots = heroes;
			c.hostileMonstersSlots = monsters;
		});
		knight = Unit<BattleSlotUnit> (heroes [0], "knight", Slots.Slot_1, Relation.Player);
		priest = Unit<BattleSlotUnit> (heroes [1], "priest", Slots.Two, Relation.Player);
		orc = Unit<BattleSlotMonster> (monsters [0], "orc", Slots.FrontLeftMonster, Relation.Enemies);
		go.SetActive (true);
		knight.statsRel.HP = -5;
		knight.kills = 2;
		priest.statsRel.HP = -30;
		priest.Alive = false;
	}

	/// <summary>
	/// Makes an active slot place under the battle object.
	/// </summary>
	static GameObject Place (GameObject battle)
	{
		GameObject go = Scene.Object ("place", battle.transform);
		go.SetActive (true);
		return go;
	}

	static T Unit<T> (GameObject place, string name, Slots slot, Relation relation) where T : BattleSlotBase
	{
		GameObject go = Scene.Object (name, place.transform);
		// center is the unit's own transform.
		T unit = Scene.Add<T> (go, s => { s.slot = slot; s.relation = relation; s.center = go.transform; });
		go.SetActive (true);
		// The entity's UnitID is the object name, which results report back as UnitId.
		unit.Initialize (new Unit { UnitID = name, Vitality = 3 }, BalanceAsset.Instance);
		return unit;
	}

	// Runs the node in a graph scene: its inputs come from "values", its other outputs go there, its OnFinished
	// and OnFailed are counted.
	T Run<T> (T node, int frames = 3) where T : Node
	{
		Graph graph = ScriptableObject.CreateInstance<Graph> ();
		graph.add (node);
		graph.add (values);
		graph.add (finished);
		graph.add (failed);
		// Sync inputs are skipped, so values never syncs the node.
		foreach (InputAnchor input in node.inputs.Where (i => i.title != "Sync")) {
			graph.link (values, input.title, node, input.title);
		}
		foreach (OutputAnchor output in node.outputs) {
			graph.link (node, output.title, values, output.title);
		}
		graph.link (node, "OnFinished", finished, "Sync");
		graph.link (node, "OnFailed", failed, "Sync");
		// Nothing may have finished after the first frame, so each tested node answers later than
		// the frame it is synced; frames sets how many more frames pass.
		FlowgraphTests.Run (graph);
		StandIn.Frame ();
		Assert.Equal (0, finished.synced);
		StandIn.Frames (frames);
		return node;
	}

	/// <summary>
	/// Every item comes with a count of 2.
	/// </summary>
	static InventoryItemInfo Item (string id, RewardItemType type)
	{
		return new InventoryItemInfo { itemID = id, itemType = type, itemCount = 2 };
	}

	[Fact]
	public void BattleWonSendsTheHeroesAndItemsCompletesTheQuestAndKeepsTheAnswer ()
	{
		controller.battle.ItemsGained.AddRange (new[] { Item ("potion", RewardItemType.Consumable), Item ("card", RewardItemType.Card), Item ("sword", RewardItemType.Gear) });
		controller.battle.ItemsUsed.Add (new ItemRef { itemId = "potion", count = 1 });
		Run (new RequestBattleWon { completeQuest = true });

		// Units are sent in slot order, knight then priest.
		NotifyBattleUnitData k = player.battle.Units [0], p = player.battle.Units [1];
		Assert.Equal (2, player.battle.Units.Count);
		// HP is sent as the relative change, -5 for the knight; the living knight gets the
		// battle's 40 experience and the dead priest gets 0.
		Assert.Equal (new object[] { "knight", -5f, 2, 40f, true }, new object[] { k.UnitId, k.Stats [SkillStats.HP], k.Kills, k.Experience, k.Alive });
		Assert.Equal (new object[] { "priest", -30f, 0, 0f, false }, new object[] { p.UnitId, p.Stats [SkillStats.HP], p.Kills, p.Experience, p.Alive });
		// The card is left out of the gained items sent; the potion and the gear are sent.
		Assert.Equal (new[] { "potion", "sword" }, player.battle.ItemsGained.Select (i => i.itemId));
		// The server's inventory nets out use: 2 potions gained less 1 used leaves 1, and the
		// sword keeps 2.
		Assert.Equal (new[] { "potion:1", "sword:2" }, player.items.Select (i => i.itemId + ":" + i.count));
		Assert.Equal (RequestMode.CompleteQuest, player.quests ["q1"]);
		// The dead priest's entity is marked dead as well.
		Assert.False (priest.Entity.IsAlive);
		// The controller keeps the same object the server stored as the last result.
		Assert.Same (player.battle, controller.battle.LastNotifyBattleResult);
		Assert.Equal (1, finished.synced);
	}

	[Theory]
	[InlineData (true)]
	[InlineData (false)]
	public void BattleLostCompletesTheQuestOnABossKillElseGoesToTheSubQuestAndRevives (bool bossKilled)
	{
		controller.battle.bossKilled = bossKilled;
		// Music is playing before the loss, so the node stopping it can be seen.
		SoundManager.sharedManager.music.source.Play ();
		System.DateTime applied = new System.DateTime (2016, 5, 1);
		// A transformation effect with a start time; the result must keep it as the knight's only
		// action.
		knight.effects.Add (new Effect { action = new Action { Type = SkillTypes.Transformation, Power = 4, Effect = SkillEffects.Root }, start = applied });
		Run (new RequestBattleLost ());

		Assert.False (SoundManager.sharedManager.music.source.isPlaying);
		// The failure is logged with the main quest id.
		Assert.Contains (StandIn.Logs, l => l.Contains ("STAGE_FAILED_q1"));
		// With the boss killed, the quest is completed on both the server and the map and no
		// sub-quest is set; otherwise the player goes to sub-quest q1.2.
		Assert.Equal (bossKilled, player.quests.ContainsKey ("q1") && map.completedQuests.Contains ("q1"));
		Assert.Equal (bossKilled ? null : "q1.2", player.subQuest);
		PersistentAction kept = (PersistentAction)player.battle.Units [0].Actions.Single ();
		Assert.Equal (new object[] { SkillTypes.Transformation, 4f, applied, SkillEffects.Root }, new object[] { kept.Type, kept.Power, kept.AppliedOn, kept.Effect });
		// Only when the boss lived are all stored units revived: alive, with no HP stat.
		Assert.Equal (!bossKilled, player.units.Values.All (u => u.Alive && !u.Stats.ContainsKey (SkillStats.HP)));
		Assert.Same (player.battle, controller.battle.LastNotifyBattleResult);
		Assert.Equal (1, finished.synced);
	}

	[Fact]
	public void BattleWonWithDataOutputsTheServersResult ()
	{
		Run (new RequestBattleWonWithData ());

		Assert.Equal (new[] { "knight", "priest" }, player.battle.Units.Select (u => u.UnitId));
		Assert.Same (player.battle, controller.battle.LastNotifyBattleResult);
		// The node also puts the server's result on its Result output, which values receives.
		Assert.Same (player.battle, values.getInputValue ("Result"));
		Assert.Equal (1, finished.synced);
	}

	[Theory]
	[InlineData (true, RequestMode.LeaveQuestWon)]
	[InlineData (false, RequestMode.LeaveQuestLost)]
	public void LeaveQuestIsWonOrLostAsTheBossWasKilled (bool bossKilled, RequestMode mode)
	{
		controller.battle.bossKilled = bossKilled;
		Run (new RequestLeaveQuest ());

		// The leave mode follows bossKilled: won if true, lost if false.
		Assert.Equal (mode, player.quests ["q1"]);
		Assert.Equal (new[] { "knight", "priest" }, player.battle.Units.Select (u => u.UnitId));
		Assert.Same (player.battle, controller.battle.LastNotifyBattleResult);
		Assert.Equal (1, finished.synced);
	}

	[Fact]
	public void BattleReviveBringsTheHeroesBackWholeAndSyncsAfterASecond ()
	{
		priest.setActualCooldown (2);
		priest.effects.Add (new Effect ());
		priest.Entity.Stats.setStatValue (SkillStats.HP, -30);
		// With frames 0, the checks run right after the first frame, before the delayed sync.
		Run (new RequestBattleRevive (), 0);

		foreach (BattleSlotBase hero in new[] { knight, priest }) {
			Assert.True (hero.Alive && hero.Entity.IsAlive);
			Assert.Equal (30, hero.statsActual.HP);
			Assert.Empty (hero.effects);
			Assert.Equal (0, hero.Cooldown);
		}
		// The priest's entity keeps no stat entry at all, not even a restored HP.
		Assert.Empty (priest.Entity.Stats);
		// OnFinished fires between 0.9 s and 1.1 s after the revive.
		StandIn.Run (0.9f);
		Assert.Equal (0, finished.synced);
		StandIn.Run (0.2f);
		Assert.Equal (1, finished.synced);
	}

	[Theory]
	[InlineData ("wave", "p1", 1, 0)]
	[InlineData ("wave", "p9", 0, 1)]
	[InlineData ("pva", "p1", 1, 0)]
	[InlineData ("pva", "p9", 0, 1)]
	[InlineData ("pvp", "p2", 1, 0)]
	[InlineData ("pvp", "p1", 0, 1)]
	public void BattleRequestsSyncAsTheServerAnswers (string kind, string playerId, int finishedCount, int failedCount)
	{
		// p2 is registered, so a PvP target other than the invader p1 exists; p9 is never
		// registered.
		GameServer.players ["p2"] = new GameServer.Player { id = "p2" };
		// All three ids are set; Run links only the inputs a node has, so each node takes the ones
		// it declares.
		values.setValue ("playerId", playerId);
		values.setValue ("invaderPlayerId", "p1");
		values.setValue ("targetPlayerId", playerId);
		// Wave and PvA requests finish for p1 and fail for p9; for PvP, targeting p2 finishes and
		// targeting the invader p1 fails.
		Run (kind == "wave" ? new RequestWave () : kind == "pva" ? (Node)new RequestPvABattle () : new RequestPvPBattle ());

		Assert.Equal (finishedCount, finished.synced);
		Assert.Equal (failedCount, failed.synced);
	}

	[Theory]
	[InlineData ("u1", 1, 0)]
	[InlineData ("u9", 0, 1)]
	public void PlayerInfoByUserIdOutputsThePlayersIdAndLevel (string userId, int finishedCount, int failedCount)
	{
		values.setValue ("userId", userId);
		Run (new RequestPlayerInfoByUserId ());

		Assert.Equal (finishedCount, finished.synced);
		Assert.Equal (failedCount, failed.synced);
		// A failed lookup leaves both outputs null in values.
		Assert.Equal (finishedCount == 1 ? "p1" : null, values.getInputValue ("playerId"));
		Assert.Equal (finishedCount == 1 ? (object)7 : null, values.getInputValue ("playerLevel"));
	}
}
