using System.Collections.Generic;
using Saga.Common;
using Saga.Database.Entities;
using flowgraph;
using flowgraph.nodes.saga.battle;
using flowgraph.nodes.saga.battle.charge;
using flowgraph.nodes.saga.battle.effects;
using flowgraph.nodes.saga.battle.events;
using flowgraph.nodes.saga.battle.panel;
using flowgraph.nodes.saga.scene;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Action = Saga.Database.Entities.Action;

public class BattleNodeTests
{
	BattleController controller;
	BattleHandler handler;
	BattlePanel panel;
	BattleSlotBase knight, priest, orc, troll;
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own graph and no node
	/// carries over from another test.
	/// </summary>
	Graph graph = ScriptableObject.CreateInstance<Graph> ();
	Rec rec;
	/// <summary>
	/// Handler callbacks append to this list in the order they fire, so tests can assert a
	/// sequence.
	/// </summary>
	List<string> events = new List<string> ();

	// Records the outputs linked to it and hands values to the nodes it is linked to.
	class Rec : Node
	{
		/// <summary>
		/// Entries are appended in call order, so tests compare the whole list or a range of it.
		/// </summary>
		public List<string> log = new List<string> ();

		public void Yes () { log.Add ("Yes"); }
		public void No () { log.Add ("No"); }
		public void Sync () { log.Add ("Sync"); }
	}

	// A battle scene: two heroes and two monsters (HP 20), each with a skill and a super skill charged over 2 turns.
	public BattleNodeTests ()
	{
		StandIn.Reset ();
		// The static singletons are replaced for every test, so no player, scene manager or
		// current scene is left over from an earlier test.
		PlayerInfo.sharedInstance = new PlayerInfo ();
		SceneManager.sharedManager = new SceneManager ();
		IScene.CurrentScene = null;
		R.Sfx = true;
		GameObject go = Scene.Object ("battle");
		handler = Scene.Add<BattleHandler> (go);
		panel = Scene.Add<BattlePanel> (go);
		// Slot places are made before the controller so its hero and monster slot arrays can be
		// set when the controller is added.
		GameObject[] heroes = { Place (go), Place (go) }, monsters = { Place (go), Place (go) };
		controller = Scene.Add<BattleController> (go, c => {
			c.battle = new BattleInfoBase ();
			c.battlePanel = panel;
			c.playerUnitsSlots = heroes;
			c.hostileMonstersSlots = monsters;
		});
		knight = Unit<BattleSlotUnit> (heroes [0], "knight", Relation.Player);
		priest = Unit<BattleSlotUnit> (heroes [1], "priest", Relation.Player);
		orc = Unit<BattleSlotMonster> (monsters [0], "orc", Relation.Enemy);
		troll = Unit<BattleSlotMonster> (monsters [1], "troll", Relation.Enemy);
		// The battle object is activated only after all four units are placed; the units are then
		// initialized through controller.AllSlots.
		go.SetActive (true);
		foreach (BattleSlotBase unit in controller.AllSlots) {
			// Each slot gets its own Unit and skill list, so no entity is shared between slots.
			Unit entity = new Unit { Strength = 1, Vitality = 2 };
			entity.Skills.Add (new SkillInfo { mainAction = new Action () });
			entity.Skills.Add (new SkillInfo { Cooldown = 2, mainAction = new Action () });
			unit.Initialize (entity, BalanceAsset.Instance);
		}
		// Rec is added before any test runs, so Watch and the tests can link to it.
		rec = graph.add (new Rec ());
	}

	/// <summary>
	/// Makes an empty slot place parented under the battle object.
	/// </summary>
	static GameObject Place (GameObject battle)
	{
		GameObject go = new GameObject ("place");
		go.transform.SetParent (battle.transform);
		return go;
	}

	/// <summary>
	/// Makes a named, active child under a place and adds the slot component with its side set in
	/// the configure callback.
	/// </summary>
	static T Unit<T> (GameObject place, string name, Relation relation) where T : BattleSlotBase
	{
		GameObject go = Scene.Object (name, place.transform);
		go.SetActive (true);
		return Scene.Add<T> (go, s => s.relation = relation);
	}

	// The battle scene runs the graph: it syncs the nodes no link syncs.
	void Run (BattleHelper helper = null)
	{
		// Only the boss fade-out test passes a helper. One StandIn.Frame lets the scene start and
		// run its graph; any later node syncs in a test are direct calls.
		GameObject go = Scene.Object ("scene");
		Scene.Add<SceneBattle> (go, s => { s.graph = graph; s.battleHelper = helper; });
		go.SetActive (true);
		StandIn.Frame ();
	}

	/// <summary>
	/// yes and no name the node's own outcome outputs; they are logged as "Yes" and "No" so nodes
	/// with different output names compare the same way. Each name in values links the Rec output
	/// of that name to the node input of the same name, so rec.setValue feeds the node.
	/// </summary>
	T Watch<T> (T node, string yes, string no, params string[] values) where T : Node
	{
		graph.add (node);
		graph.link (node, yes, rec, "Yes");
		graph.link (node, no, rec, "No");
		graph.link (node, "Sync", rec, "Sync");
		foreach (string value in values) {
			graph.link (rec, value, node, value);
		}
		return node;
	}

	/// <summary>
	/// Each node's Sync output drives the next node's Sync input, so only the first node has no
	/// incoming Sync link.
	/// </summary>
	void Chain (params Node[] nodes)
	{
		for (int i = 0; i < nodes.Length; i++) {
			graph.add (nodes [i]);
			if (i > 0) {
				graph.link (nodes [i - 1], "Sync", nodes [i], "Sync");
			}
		}
	}

	/// <summary>
	/// Appends the effect straight to the slot's effect list with the given remaining turns, and
	/// returns it so tests can read turns afterwards.
	/// </summary>
	static Effect On (BattleSlotBase slot, Relation relation, float power, bool passive, int turns)
	{
		Effect effect = new Effect { slot = slot, turns = turns, action = new Action { Relation = relation, Power = power, IsPassive = passive } };
		slot.effects.Add (effect);
		return effect;
	}

	[Fact]
	public void EffectNodesUpdateThePassiveOrActiveEffectsOfOneSide ()
	{
		// The knight has a 2-turn passive self buff and a 1-turn passive curse; the orc has a
		// 1-turn active poison of power 3.
		Effect buff = On (knight, Relation.Self, 2, true, 2), curse = On (knight, Relation.Enemy, 1, true, 1), poison = On (orc, Relation.Enemy, 3, false, 1);
		handler.OnEffectUpdateStarted += s => events.Add ("start " + s.name);
		handler.OnEffectUpdateEnded += s => events.Add ("end " + s.name);
		ApplyPassiveEffects passive = graph.add (new ApplyPassiveEffects { applyTo = Relation.Player });
		Run ();
		// After the player-side passive pass only the buff has run down, from 2 to 1; the curse
		// and the poison keep their 1 turn.
		Assert.Equal (new[] { 1, 1, 1 }, new[] { buff.turns, curse.turns, poison.turns });
		// Yet the handler reports an update on both the knight and the orc, knight first.
		Assert.Equal (new[] { "start knight", "end knight", "start orc", "end orc" }, events);

		// The player-side active pass uses up the orc's poison: the effect is removed and the orc
		// goes from 20 to 17 HP, while the knight's passive effects stay at 1 turn.
		graph.add (new ApplyActiveEffects { applyTo = Relation.Player }).Sync ();
		Assert.Empty (orc.effects);
		Assert.Equal (17, orc.statsActual.HP);
		Assert.Equal (new[] { 1, 1 }, new[] { buff.turns, curse.turns });

		// Widening the passive node to both sides runs out both of the knight's effects; the curse
		// costs 1 HP, 20 to 19, and the title shows the side after a colon.
		passive.applyTo = Relation.Both;
		passive.Sync ();
		Assert.Empty (knight.effects);
		Assert.Equal (19, knight.statsActual.HP);
		Assert.Equal ("ApplyPassiveEffects:Both", passive.Title);
	}

	[Fact]
	public void PlaceMonstersMovesTheSideMonsterToTheFreeFrontLeftThenSyncs ()
	{
		orc.slot = Slots.FrontSideMonster;
		// With the troll dead, the front left slot is free for the orc.
		troll.Alive = false;
		graph.link (graph.add (new PlaceMonsters ()), "OnMonstersPlaced", rec, "Sync");
		Run ();
		Assert.Empty (rec.log);
		StandIn.Run (0.2f);
		Assert.Equal (Slots.FrontLeftMonster, orc.Slot);
		Assert.Equal (new[] { "Sync" }, rec.log);
	}

	[Fact]
	public void AUnitChargesOverTurnsAndIsChargedPicksItsSkill ()
	{
		ChargeDecreaseCooldown decrease = Watch (new ChargeDecreaseCooldown (), "OnCharged", "OnNotCharged", "unit");
		graph.link (decrease, "skill", rec, "skill");
		rec.setValue ("unit", knight);
		Run ();
		decrease.Sync ();
		// The super skill has cooldown 2, so the first decrease reports not charged and the second
		// reports charged; each outcome is followed by Sync.
		Assert.Equal (new[] { "No", "Sync", "Yes", "Sync" }, rec.log);
		Assert.Same (knight.SuperSkill, rec.getInputValue ("skill"));

		// A fresh Rec gives an empty log; the old one stays in the graph with its links.
		rec = graph.add (new Rec ());
		IsCharged isCharged = Watch (new IsCharged (), "OnCharged", "OnNotCharged", "unit", "itemSkill");
		graph.link (isCharged, "updatedSkill", rec, "skill");
		rec.setValue ("unit", knight);
		isCharged.Sync ();
		Assert.Same (knight.SuperSkill, rec.getInputValue ("skill"));
		// A cooldown of 1 leaves the knight uncharged, so the node outputs the plain active skill.
		knight.setActualCooldown (1);
		isCharged.Sync ();
		Assert.Same (knight.ActiveSkill, rec.getInputValue ("skill"));
		SkillInfo potion = new SkillInfo ();
		// With no unit, the item skill passes through unchanged and counts as not charged.
		rec.setValue ("unit", null);
		rec.setValue ("itemSkill", potion);
		isCharged.Sync ();
		Assert.Same (potion, rec.getInputValue ("skill"));
		Assert.Equal (new[] { "Yes", "Sync", "No", "Sync", "No", "Sync" }, rec.log);

		// CheckIsItem logs to the same Rec, so its entries start at index 6; its outcome follows
		// whether the controller has a selected item.
		CheckIsItem check = Watch (new CheckIsItem (), "OnItem", "OnSkill");
		check.Sync ();
		controller.SelectItem (new InventoryItemInfo ());
		check.Sync ();
		Assert.Equal (new[] { "No", "Yes" }, rec.log.GetRange (6, 2));
	}

	[Fact]
	public void AChargedUnitsAreaSuperSkillHitsEveryMonster ()
	{
		knight.SuperSkill.mainAction = new Action { Relation = Relation.Enemy, Target = SlotFlags.AreaOfEffect };
		knight.charge ();
		IsCharged isCharged = Watch (new IsCharged (), "OnCharged", "OnNotCharged", "unit");
		PerformSkill perform = graph.add (new PerformSkill ());
		// PerformSkill runs only from IsCharged's OnCharged output and takes its caster and skill
		// from IsCharged's unit and updatedSkill outputs.
		graph.link (isCharged, "OnCharged", perform, "Sync");
		graph.link (isCharged, "unit", perform, "caster");
		graph.link (isCharged, "updatedSkill", perform, "skill");
		// Each performed action adds its target's name, so the list shows one hit per monster and
		// none on the heroes.
		handler.OnActionPerformed += (c, t, a, flag, power) => events.Add (t.name);
		rec.setValue ("unit", knight);
		Run ();
		Assert.Equal (new[] { "orc", "troll" }, events);
	}

	[Fact]
	public void ChargeResetsUnchargeTheUnitsTheyNameAndAnUnusedChargeComesBack ()
	{
		knight.charge ();
		priest.charge ();
		UnchargedUnitsExcept except = Watch (new UnchargedUnitsExcept (), "OnFound", "OnNotFound", "exceptUnit");
		rec.setValue ("exceptUnit", knight);
		Run ();
		// The first sync reports found and leaves the priest uncharged; the second reports not
		// found, and the excepted knight is still charged.
		except.Sync ();
		Assert.Equal (new[] { "Yes", "Sync", "No", "Sync" }, rec.log);
		Assert.True (knight.IsCharged);
		Assert.False (priest.IsCharged);

		// A reset on skip uncharges the knight, but one cooldown decrease charges it again at
		// once.
		graph.add (new ChargeResetOnSkip ()).Sync ();
		Assert.False (knight.IsCharged);
		knight.decreaseChargeCooldown ();
		Assert.True (knight.IsCharged);

		// A full reset on the unit named by Rec takes more than one decrease: after one, the
		// knight is still uncharged.
		ChargeReset reset = graph.add (new ChargeReset ());
		graph.link (rec, "unit", reset, "unit");
		rec.setValue ("unit", knight);
		reset.Sync ();
		knight.decreaseChargeCooldown ();
		Assert.False (knight.IsCharged);
	}

	[Fact]
	public void TheMonstersBarRunsDownByTheLivingAndChargesTheNextMonster ()
	{
		GameObject go = Scene.Object ("bar");
		// The bar starts at 4 charges.
		Scene.Add<TempChargeBar> (go, b => b.chargeCount = 4);
		go.SetActive (true);
		ChargeDecreaseCooldownForMonsters decrease = Watch (new ChargeDecreaseCooldownForMonsters (), "OnCharged", "OnNotCharged");
		Run ();
		// With the bar at 4 and two living monsters, every second sync charges one monster, the
		// orc first and then the troll.
		decrease.Sync ();
		Assert.True (orc.IsCharged);
		Assert.False (troll.IsCharged);
		decrease.Sync ();
		decrease.Sync ();
		Assert.True (troll.IsCharged);
		Assert.Equal (new[] { "No", "Sync", "Yes", "Sync", "No", "Sync", "Yes", "Sync" }, rec.log);

		// After the monsters are reset, the troll is killed.
		graph.add (new ResetChargeForMonsters ()).Sync ();
		Assert.False (orc.IsCharged || troll.IsCharged);
		troll.Alive = false;
		// With one monster alive, two syncs no longer charge the orc.
		decrease.Sync ();
		decrease.Sync ();
		Assert.False (orc.IsCharged);
	}

	[Fact]
	public void ResetNodesClearTheMovedMarkAndTheLocalEffectsOfOneSide ()
	{
		foreach (BattleSlotBase unit in controller.AllSlots) {
			unit.setMoved (true);
			unit.statsEffectsRel.ActualSTR = 3;
		}
		troll.Alive = false;
		handler.OnLocalEffectsReset += () => events.Add ("reset");
		Chain (new ResetMoved (), new ResetLocalEffects { relation = Relation.Enemy });
		Run ();
		// The moved mark is cleared on every living unit; the dead troll keeps its mark.
		Assert.Equal (new[] { false, false, false, true }, controller.AllSlots.ConvertAll (s => s.Moved));
		// Local effects are reset only on the enemy side and only for living units: the orc's
		// relative STR drops to 0, while the heroes and the dead troll keep 3.
		Assert.Equal (new[] { 3f, 3f, 0f, 3f }, controller.AllSlots.ConvertAll (s => s.statsEffectsRel.ActualSTR));
		// The orc's actual STR is again the entity's Strength of 1.
		Assert.Equal (1, orc.statsActual.ActualSTR);
		// The handler event fires once for the whole reset, not once per unit.
		Assert.Equal (new[] { "reset" }, events);
	}

	[Fact]
	public void EventNodesRaiseTheirEventsWithTheirRelationOrThePanelsTurn ()
	{
		BattleTurnCallback log (string name) => r => events.Add (name + r);
		handler.OnBattleStarted += log ("battle ");
		handler.OnWaveStarted += log ("wave ");
		handler.OnTurnChanged += log ("changed ");
		handler.OnTurnStarted += log ("started ");
		handler.OnTurnEnded += log ("ended ");
		handler.OnWaveEnded += log ("wave over ");
		handler.OnBattleEnded += log ("won ");
		// SetMode puts the panel's turn on the enemy, so SendTurnStarted and SendTurnEnded, which
		// set no relation, raise their events with Enemy.
		Chain (new SendBattleStarted { relation = Relation.Player }, new SendWaveStarted { relation = Relation.Enemy },
			new SetMode { relation = Relation.Enemy }, new SendTurnChanged { relation = Relation.Enemy }, new SendTurnStarted (),
			new SendTurnEnded (), new SendWaveEnded { relation = Relation.Enemy }, new SendBattleEnded { winner = Relation.Player });
		Run ();
		Assert.Equal (Relation.Enemy, panel.Turn);
		Assert.Equal (new[] { "battle " + Relation.Player, "wave " + Relation.Enemy, "changed " + Relation.Enemy, "started " + Relation.Enemy,
			"ended " + Relation.Enemy, "wave over " + Relation.Enemy, "won " + Relation.Player }, events);
	}

	[Fact]
	public void AutoFightTogglesAndThePacksMusicPlaysOnlyWhenMusicIsOn ()
	{
		GameObject go = Scene.Object ("pack");
		UIPack pack = Scene.Add<UIPack> (go, p => p.music = go.AddComponent<AudioSource> ());
		controller.packSelector = Scene.Add<PackSelector> (go, s => s.currentUIPack = pack);
		go.SetActive (true);
		// Music is off in user prefs for the first run.
		UserPrefs.SetIntWithKey (UserPrefsKey.Music, 0);
		PlayPackMusic play = new PlayPackMusic ();
		Chain (play, new ToggleAutoFight ());
		Run ();
		// With music off the pack's music is not started, while the chained toggle still turns
		// auto fight on.
		Assert.False (pack.music.isPlaying);
		Assert.True (PlayerInfo.sharedInstance.settings.autoFight);

		UserPrefs.SetIntWithKey (UserPrefsKey.Music, 1);
		// Syncing play again also fires the chained toggle, so auto fight flips back to off.
		play.Sync ();
		Assert.True (pack.music.isPlaying);
		Assert.False (PlayerInfo.sharedInstance.settings.autoFight);
		graph.add (new StopPackMusic ()).Sync ();
		Assert.False (pack.music.isPlaying);
	}

	[Fact]
	public void ChangeSceneExLeavesTheBattleForTheMapNormally ()
	{
		bool map = false;
		// The callback records that the map scene was loaded.
		StandIn.RegisterScene (0, SceneIDs.Map, () => map = true);
		graph.add (new ChangeSceneEx { sceneId = ESceneIDs.Map });
		Run ();
		Assert.True (map);
		// The battle leaves Normal as the exit mode in the scene manager's data.
		Assert.Equal (SceneBattle.ExitMode.Normal, SceneManager.sharedManager.sceneData);
	}

	[Fact]
	public void ParticleSystemFaderRaisesEmissionOnShowAndLowersItOnHide ()
	{
		GameObject go = Scene.Object ("snow");
		ParticleSystem system = Scene.Add<ParticleSystem> (go, s => s.emissionRate = 50);
		ParticleSystemFader fader = Scene.Add<ParticleSystemFader> (go, f => f.timeTotal = 0.1f);
		go.SetActive (true);
		StandIn.Frame ();
		// One frame after activation, emission is 10 of the target 50.
		Assert.Equal (10, system.emissionRate, 3);
		StandIn.Frames (6);
		// After six more frames it stays at the full 50.
		Assert.Equal (50, system.emissionRate);
		fader.hide ();
		// Hiding from 50, four frames bring emission down to 10; two more reach 0, and the object
		// deactivates itself.
		StandIn.Frames (4);
		Assert.Equal (10, system.emissionRate, 3);
		StandIn.Frames (2);
		Assert.False (go.activeSelf);
		Assert.Equal (0, system.emissionRate, 3);
		fader.show ();
		// Showing after a full hide starts rising again from 0.
		StandIn.Frame ();
		Assert.Equal (10, system.emissionRate, 3);
	}

	[Fact]
	public void ParticlesContinuousEffectFollowsItsEffectOnTheUnit ()
	{
		GameObject go = Scene.Object ("ice");
		Animator animator = Scene.Add<Animator> (go);
		ParticlesContinuousEffect particles = Scene.Add<ParticlesContinuousEffect> (go, p => p.animator = animator);
		go.SetActive (true);
		particles.init (knight, new Saga.Database.StaticTables.Effect { effect = SkillEffects.Freeze });
		// A freeze on another unit must not switch on the knight's particles.
		On (orc, Relation.Enemy, 0, false, 1).action.Effect = SkillEffects.Freeze;
		StandIn.Frame ();
		Assert.False (animator.GetBool ("enabled"));
		Effect freeze = On (knight, Relation.Enemy, 0, false, 1);
		freeze.action.Effect = SkillEffects.Freeze;
		StandIn.Frame ();
		Assert.True (animator.GetBool ("enabled"));
		// Removing the freeze from the knight turns the animator off again on the next frame.
		knight.effects.Remove (freeze);
		StandIn.Frame ();
		Assert.False (animator.GetBool ("enabled"));
	}

	[Fact]
	public void ScriptedBossFadeOutFadesToBlackThenLeavesTheBattleNotWon ()
	{
		GameObject canvas = Scene.Object ("canvas"), go = Scene.Object ("boss");
		Scene.Add<Canvas> (canvas);
		Image image = Scene.Add<Image> (Scene.Object ("black", canvas.transform));
		AudioClip[] clips = { new AudioClip (), new AudioClip () };
		UnitAudioCollection audio = Scene.Add<UnitAudioCollection> (go, a => { a.clips = clips; a.source = go.AddComponent<AudioSource> (); });
		ScriptedBossFadeOut fade = Scene.Add<ScriptedBossFadeOut> (go, f => { f.imageToFadeOut = image; f.totalTime = 0.5f; });
		Scene.Add<TutorialManager> (go);
		BattleHelper helper = Scene.Add<BattleHelper> (canvas, h => h.battleCamera = canvas.AddComponent<Camera> ());
		canvas.SetActive (true);
		go.SetActive (true);
		Run (helper);
		// The scene gives the helper's battle camera to the fade image's canvas.
		Assert.Same (helper.battleCamera, image.canvas.worldCamera);
		fade.startFadeOut ();
		Assert.True (image.gameObject.activeSelf && audio.source.isPlaying);
		// Starting the fade plays the second clip, not the first, and puts the panel's turn on the
		// enemy.
		Assert.Same (clips [1], audio.source.clip);
		Assert.Equal (Relation.Enemy, panel.Turn);
		// Alpha grows with time: half of the 0.5 s total gives about 0.5.
		StandIn.Run (0.25f);
		Assert.Equal (0.5f, image.color.a, 1);
		// Past 0.5 s the image is fully opaque; the tutorial is at its battle-scene step and the
		// battle has left with NOT_WIN.
		StandIn.Run (0.3f);
		Assert.Equal (1, image.color.a);
		Assert.Equal (TutorialStep.ToBattleScene, TutorialManager.Instance.CurrentStep);
		Assert.Equal (SceneBattle.ExitMode.NOT_WIN, SceneManager.sharedManager.sceneData);
	}

	[Fact]
	public void SelectedItemMonitorShowsTheSelectedItemsIconUntilDeselected ()
	{
		Sprite own = new Sprite (), potion = new Sprite { name = "potion" };
		GameObject go = Scene.Object ("consumables");
		Scene.Add<SpriteManager> (go, m => m.sprites = new[] { potion });
		Image button = Scene.Add<Image> (go, i => i.sprite = own);
		Scene.Add<SelectedItemMonitor> (go, m => m.buttonItemImage = button);
		go.SetActive (true);
		// One frame starts the monitor before any item is selected.
		StandIn.Frame ();
		// The icon name is matched against the sprite manager's sprites by name.
		controller.SelectItem (new InventoryItemInfo { icon = "potion" });
		Assert.Same (potion, button.sprite);
		controller.DeselectItem ();
		Assert.Same (own, button.sprite);
	}
}
