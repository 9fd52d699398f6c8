/*
 * Loads saved player data, then starts crash reporting with its build version and user id.
 */
using UnityEngine;

public class LoginScene : FlowgraphScene
{
    public override void init()
    {
        base.init();
		
        PlayerInfo.sharedInstance.Load();

		// An invalid user id is sent as an empty string.
		UnityEngine.CrashLog.CrashReporting.Init("YOUR_CRASH_REPORTING_PROJECT_ID", PlayerInfo.sharedInstance.BuildVersion, PlayerInfo.sharedInstance.userId.IsValid() ? PlayerInfo.sharedInstance.userId.ToString() : string.Empty);
    }
}
