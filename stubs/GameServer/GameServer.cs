// Stands in for the game's server: in-memory accounts, players (with their battle results), versions, balance and
// asset bundles; each request is answered as a DBOutput on a later frame. A mode is one case of Answer.
using System;
using System.Collections.Generic;
using System.Linq;
using AE;
using Saga.Common;
using Saga.Database.Entities;
using UnityEngine;

public static class GameServer
{
	public class Account
	{
		public string password;
		public string playerId;
	}

	public class Player
	{
		public string id;
		public string userId;
		public string name;
		public int gems;
		public string deviceUserPrefs;
		public int level = 1;
		// what the player's battles came to: the last result, each unit's state, the items, and where the quests stand
		public NotifyBattleData battle;
		public Dictionary<string, NotifyBattleUnitData> units = new Dictionary<string, NotifyBattleUnitData> ();
		public ItemRefList items = new ItemRefList ();
		public Dictionary<string, RequestMode> quests = new Dictionary<string, RequestMode> ();
		public string subQuest;
	}

	// the client version the server requires, and how far its clock is ahead of the client's
	public static int majorVersion, minorVersion, revision;
	public static TimeSpan clockOffset;
	public static Dictionary<int, int> bundles;
	public static string balance;
	public static Dictionary<string, Account> accounts;
	public static Dictionary<string, Player> players;

	static List<KeyValuePair<SagaRequest, Action<DBOutput>>> queue;
	static List<int> queuedAt;
	static Link link;

	static GameServer ()
	{
		Reset ();
	}

	public static void Reset ()
	{
		majorVersion = 1;
		minorVersion = 0;
		revision = 0;
		clockOffset = TimeSpan.Zero;
		bundles = new Dictionary<int, int> { { 1, 1 }, { 2, 1 } };
		balance = "[{\"id\":\"revive_gems\",\"value\":10}]";
		accounts = new Dictionary<string, Account> ();
		players = new Dictionary<string, Player> ();
		queue = new List<KeyValuePair<SagaRequest, Action<DBOutput>>> ();
		queuedAt = new List<int> ();
		link = null;
	}

	public static void Send (SagaRequest request, Action<DBOutput> answer)
	{
		if (!link) {
			GameObject go = new GameObject ("GameServer");
			UnityEngine.Object.DontDestroyOnLoad (go);
			link = go.AddComponent<Link> ();
		}
		queue.Add (new KeyValuePair<SagaRequest, Action<DBOutput>> (request, answer));
		queuedAt.Add (StandIn.FrameCount);
	}

	/// <summary>The bundle's data when the server holds that version of it, else null.</summary>
	public static string DownloadBundle (int id, int version)
	{
		int held;
		return bundles.TryGetValue (id, out held) && held == version ? "bundle " + id + " v" + version : null;
	}

	// answers what was sent before this frame
	static void Update ()
	{
		int count = queuedAt.FindLastIndex (frame => frame < StandIn.FrameCount) + 1;
		List<KeyValuePair<SagaRequest, Action<DBOutput>>> due = queue.GetRange (0, count);
		queue.RemoveRange (0, count);
		queuedAt.RemoveRange (0, count);
		foreach (KeyValuePair<SagaRequest, Action<DBOutput>> item in due) {
			DBOutput output = new DBOutput ();
			item.Key.status = SagaRequest.Status.Finished;
			foreach (RequestMode mode in item.Key.modes) {
				if (!Answer (mode, item.Key.inputs, output)) {
					Debug.LogErrorFormat ("GameServer: no answer to {0}", mode);
					item.Key.status = SagaRequest.Status.Failed;
				}
			}
			item.Value (output);
		}
	}

	static bool Answer (RequestMode mode, Dictionary<InputParam, object> inputs, DBOutput output)
	{
		switch (mode) {
		case RequestMode.GetServerInfo:
			output.ServerInfoResponse = new ServerInfo {
				serverDate = DateTime.Now + clockOffset, majorVersion = majorVersion, minorVersion = minorVersion, revision = revision
			};
			return true;
		case RequestMode.AssetBundle:
			output.Configurations = new ConfigurationsOutput {
				assetBundlesVersion = "{" + string.Join (",", bundles.Select (b => "\"" + b.Key + "\":" + b.Value)) + "}"
			};
			return true;
		case RequestMode.GetBalance:
			output.Balance = "{\"data\":" + balance + "}";
			return true;
		case RequestMode.LoginRegister:
			Player guest = NewPlayer (null);
			output.Register = new RegisterOutput { UserName = guest.name, PlayerId = guest.id, UserId = guest.userId };
			return true;
		case RequestMode.LoginDefault:
			output.Login = Login ((string)In (inputs, InputParam.UserEmail), (string)In (inputs, InputParam.UserPassword),
				(bool)In (inputs, InputParam.IsLoggingInMode), In (inputs, InputParam.LastPlayerId) as string);
			return true;
		case RequestMode.ResetUserPass:
			Account account;
			string email = (string)In (inputs, InputParam.UserEmail);
			ForgotPassStatus status = !accounts.TryGetValue (email, out account) ? ForgotPassStatus.NoEmailFound
				: string.IsNullOrEmpty (account.password) ? ForgotPassStatus.NoPassword : ForgotPassStatus.Notified;
			if (status == ForgotPassStatus.Notified) {
				Debug.LogFormat ("GameServer: password reset mail sent to {0}", email);
			}
			output.ForgotPass = new ForgotPassOutput { status = (int)status };
			return true;
		case RequestMode.BattleRevive:
			Player reviving = players [(string)In (inputs, InputParam.PlayerId)];
			int price = BalanceValue ("revive_gems");
			if (reviving.gems < price) {
				return false;
			}
			reviving.gems -= price;
			output.BattleRevive = new BattleReviveOutput { gems = reviving.gems };
			return true;
		case RequestMode.NotifyBattle:
		case RequestMode.ProcessBattleResult:
		case RequestMode.CompleteQuest:
		case RequestMode.GotoSubQuest:
		case RequestMode.ReviveUnits:
		case RequestMode.BossMove:
		case RequestMode.LeaveQuestWon:
		case RequestMode.LeaveQuestLost:
		case RequestMode.Inventory:
			return Battle (mode, inputs, output);
		case RequestMode.Wave:
		case RequestMode.PvABattle:
			return players.ContainsKey (Convert.ToString (In (inputs, InputParam.PlayerId)));
		case RequestMode.PvPBattle:
			string invader = Convert.ToString (In (inputs, InputParam.InvaderPlayerId));
			string target = Convert.ToString (In (inputs, InputParam.TargetPlayerId));
			return invader != target && players.ContainsKey (invader) && players.ContainsKey (target);
		case RequestMode.PlayerInfoByUserId:
			Player found = players.Values.FirstOrDefault (p => p.userId == Convert.ToString (In (inputs, InputParam.UserId)));
			if (found != null) {
				output.Player = new Saga.Database.Entities.Player { Id = found.id, Level = found.level };
			}
			return found != null;
		}
		return false;
	}

	// A battle mode for the player sent (else the battle data's one), on the quest sent (else the battle data's one).
	static bool Battle (RequestMode mode, Dictionary<InputParam, object> inputs, DBOutput output)
	{
		NotifyBattleData data = In (inputs, InputParam.NotifyBattleData) as NotifyBattleData;
		string playerId = In (inputs, InputParam.PlayerId) as string ?? (data != null ? data.PlayerId : null);
		string questId = In (inputs, InputParam.QuestId) as string ?? (data != null ? data.QuestId : null);
		Player player;
		if (playerId == null || !players.TryGetValue (playerId, out player)) {
			return false;
		}
		switch (mode) {
		case RequestMode.NotifyBattle:
		case RequestMode.ProcessBattleResult:
			player.battle = data;
			foreach (NotifyBattleUnitData unit in data.Units) {
				player.units [unit.UnitId] = unit;
			}
			data.ItemsGained.ForEach (item => player.items.AddItem (item.itemId, item.count));
			data.ItemsUsed.ForEach (item => player.items.AddItem (item.itemId, -item.count));
			player.items.RemoveAll (item => item.count <= 0);
			output.NotifyBattle = data;
			break;
		case RequestMode.GotoSubQuest:
			player.subQuest = data.SubQuestId;
			break;
		case RequestMode.ReviveUnits:
			foreach (NotifyBattleUnitData unit in player.units.Values) {
				unit.Alive = true;
				unit.Stats.removeStat (SkillStats.HP);
			}
			break;
		case RequestMode.Inventory:
			// the player's items as they stand once the whole request is done
			output.Inventory = player.items;
			break;
		default:
			player.quests [questId] = mode;
			break;
		}
		return true;
	}

	static LoginResponse Login (string email, string password, bool loggingIn, string lastPlayerId)
	{
		Account account;
		accounts.TryGetValue (email, out account);
		LoginResponse response = new LoginResponse ();
		Player player = null;
		if (loggingIn) {
			response.stats = account == null ? LoginStatus.EmailWrong : account.password != password ? LoginStatus.InvalidUserPass : LoginStatus.LoginOk;
			if (response.stats == LoginStatus.LoginOk) {
				player = players [account.playerId];
			}
		} else if (account != null) {
			response.stats = LoginStatus.RegisterEmailUsed;
		} else if (lastPlayerId != null && accounts.Values.Any (a => a.playerId == lastPlayerId)) {
			response.stats = LoginStatus.RegisterPlayerUsed;
		} else {
			if (lastPlayerId == null || !players.TryGetValue (lastPlayerId, out player)) {
				player = NewPlayer (email.Split ('@') [0]);
			}
			accounts [email] = new Account { password = password, playerId = player.id };
			response.stats = LoginStatus.RegisterOk;
		}
		if (player != null) {
			response.Name = player.name;
			response.playerID = player.id;
			response.deviceUserPrefs = player.deviceUserPrefs;
		}
		return response;
	}

	static Player NewPlayer (string name)
	{
		int n = players.Count + 1;
		Player player = new Player { id = "p" + n, userId = "u" + n, name = name ?? "Guest" + n };
		players [player.id] = player;
		return player;
	}

	static int BalanceValue (string id)
	{
		foreach (System.Text.Json.JsonElement entry in System.Text.Json.JsonDocument.Parse (balance).RootElement.EnumerateArray ()) {
			if (entry.GetProperty ("id").GetString () == id) {
				return entry.GetProperty ("value").GetInt32 ();
			}
		}
		return 0;
	}

	static object In (Dictionary<InputParam, object> inputs, InputParam param)
	{
		object value;
		inputs.TryGetValue (param, out value);
		return value;
	}

	class Link : MonoBehaviour
	{
		void Update ()
		{
			GameServer.Update ();
		}
	}
}
