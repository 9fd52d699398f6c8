/*
 * Options dialog in which each of the four buttons flips or cycles one setting, refreshes its
 * label and saves the player data. Speed and auto-skip live in the player's settings. Music and
 * sfx are flags on R that are also pushed to BackgroundMusic and logged as analytics events. On
 * open every label is refreshed, and while the battle panel has the Tutorial flag the speed button
 * is disabled and speed is forced to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using Saga.Database.StaticTables;
using Saga.SupportClasses;

public class UIPanelOptions : PanelDialog
{
	public Text textSpeedValue;
	
	public Text textAutoSkipValue;
	
	public Text textMusicValue;
	
	public Text textSfxValue;
	
	public Button buttonOptionSpeed;
	
	public BattlePanel battlePanel;
	
	
	public override void OnOpenned ()
	{
		base.OnOpenned ();

		updateAutoSKipValue ();
		if(battlePanel && (battlePanel.overrideFlags & BattlePanel.PanelFlags.Tutorial) != 0)
		{
			buttonOptionSpeed.interactable = false;
			
			// The tutorial runs at speed index 0, the first entry of the speed list.
			PlayerInfo.sharedInstance.settings.speed = 0;
			
			updateBattleSpeedValue ();
		}else
		{
			buttonOptionSpeed.interactable = true;
			updateBattleSpeedValue ();
		}
		updateBattleMusicValue ();
		updateBattleSfxValue ();
	}
	
	public void OnAutoSkipValueChanged ()
	{
		PlayerInfo.sharedInstance.settings.autoSkip = !PlayerInfo.sharedInstance.settings.autoSkip;
		updateAutoSKipValue ();
		PlayerInfo.sharedInstance.Save();
	}
	public void OnBattleSpeedValueChanged ()
	{
		// Speed is an index that wraps: with three battle time scales it goes 0, 1, 2, 0.
		PlayerInfo.sharedInstance.settings.speed += 1;
		if (PlayerInfo.sharedInstance.settings.speed >= PlayerInfo.sharedInstance.battleTimeScales.Length) {
			PlayerInfo.sharedInstance.settings.speed = 0;
		}
		updateBattleSpeedValue ();
		PlayerInfo.sharedInstance.Save();
	}
	public void OnBattleMusicValueChanged ()
	{
		R.Music = !(R.Music);
		updateBattleMusicValue ();

		PlayerInfo.sharedInstance.Save();

		// Each branch applies the new music state and also records a matching on or off analytics
		// event.
		if(R.Music == false)
		{
			BackgroundMusic.EnableMusic(false);

			GoogleAnaliticsComponent.Instance.LogEvent("settings", "audio", "audio_music_off", 0L);
		}
		else
		{
			BackgroundMusic.EnableMusic(true);
			
			GoogleAnaliticsComponent.Instance.LogEvent("settings", "audio", "audio_music_on", 0L);
		}
	}
	public void OnBattleSfxValueChanged ()
	{
		R.Sfx = !(R.Sfx);
		updateBattleSfxValue ();
		PlayerInfo.sharedInstance.Save();

		if(R.Sfx == false)
		{
			BackgroundMusic.EnableSfx(false);
			GoogleAnaliticsComponent.Instance.LogEvent("settings", "audio", "audio_sfx_off", 0L);
		}
		else
		{
			BackgroundMusic.EnableSfx(true);
			GoogleAnaliticsComponent.Instance.LogEvent("settings", "audio", "audio_sfx_on", 0L);
		}


	}

	
	void updateBattleSpeedValue ()
	{
		// Index 0 and index 1 map to these two labels in order.
		string[] speedValues = new string[] {LocalLang.findTextWithStringId ("lb_opt_speed_normal"), LocalLang.findTextWithStringId ("lb_opt_speed_fast")};
		textSpeedValue.text = speedValues [PlayerInfo.sharedInstance.settings.speed];
	}
	
	void updateBattleMusicValue ()
	{
		textMusicValue.text = LocalLang.findTextWithStringId ((R.Music == true) ? "lb_on" : "lb_off");
	}
	
	void updateBattleSfxValue ()
	{
		textSfxValue.text = LocalLang.findTextWithStringId ((R.Sfx == true) ? "lb_on" : "lb_off");
	}
	
	void updateAutoSKipValue ()
	{
		textAutoSkipValue.text = LocalLang.findTextWithStringId ((PlayerInfo.sharedInstance.settings.autoSkip == true) ? "lb_on" : "lb_off");
	}
}
