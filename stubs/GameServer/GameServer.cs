// Stands in for the game's server: in-memory accounts, players, versions, balance and asset bundles; each
// request is answered as a DBOutput on a later frame. A mode is one case of Answer.
using System;
using System.Collections.Generic;
using System.Linq;
using AE;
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
		}
		return false;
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
