namespace AE
{
	// What the server answers to one request: each mode fills its part.
	public class DBOutput
	{
		public ServerInfo ServerInfoResponse;
		public string Balance;
		public ConfigurationsOutput Configurations;
		public RegisterOutput Register;
		public LoginResponse Login;
		public ForgotPassOutput ForgotPass;
		public object NotifyBattle;
		public BattleReviveOutput BattleRevive;
	}
}
