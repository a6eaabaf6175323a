/*
 * Keeps user settings (music on/off and play speed) in the local config dictionary from
 * LocalStorage and drives the settings screen's buttons. The static properties read stored values
 * with defaults and write them through SaveConfig, which persists only when a value changes;
 * LoadUserDefaultSettings reapplies the stored values. On the screen, Awake fills numbered
 * function slots and registers one action per slot index, and each OnFunctionalNClicked handler
 * looks that action up by its index string.
 */
using fastJSON;
using System;
using UnityEngine;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using Common;
using Common.Linq;

public class SettingsContoller : MonoBehaviour
{
	/// <summary>
	/// Cached on the first read of LocalConfig; the dictionary itself is the one LocalStorage
	/// saves.
	/// </summary>
	private static IDictionary<string, object> _localConfig;
	public List<GameObject> SettingItems = null;
	public List<UILabel> FunctionalLabels = null;
	public List<UIButton> FunctionalButtons = null;
	public SwitchButton MusicSwitcher;
	public UIGrid Grid;
	
	private Dictionary<string, Action> callbackDict = new Dictionary<string, Action>();
	
	private static IDictionary<string, object> LocalConfig {
		get {
			if (_localConfig == null) {
				_localConfig = LocalStorage.Instance.LocalConfig;
			}
			
			return _localConfig;
		}
	}
	
	private static bool MusicOn {
		set {
			AudioListener.volume = value ? 1 : 0;
			SaveConfig("MusicOn", value);
		}
	}
	
	private static bool LocalMusicOn {
		get {
			// Music defaults to on when no value was ever stored.
			return !LocalConfig.ContainsKey("MusicOn") || Convert.ToBoolean(LocalConfig["MusicOn"]);
		}
	}
	
	public static int PlaySpeedLevel {
		set {
			SaveConfig("PlaySpeed", value);
		}
	}
	
	public static int LocalPlaySpeedLevel {
		get {
			return LocalConfig.ContainsKey("PlaySpeed") ? Convert.ToInt32(LocalConfig["PlaySpeed"]) : 1;
		}
	}
	
	public static void LoadUserDefaultSettings() {
		MusicOn = LocalMusicOn;
		PlaySpeedLevel = LocalPlaySpeedLevel;
	}
	
	public static void SaveConfig(string key, object value) {
		// Compares the string forms, so an unchanged value that was read back from storage as
		// another type does not trigger a save.
		if (LocalConfig.ContainsKey(key) && Convert.ToString(LocalConfig[key]).Equals(Convert.ToString(value))) {
			return;
		}
		
		LocalConfig[key] = value;
		LocalStorage.Instance.SaveLocalConfig();
	}
	
	void Awake() {
		int idx = 0;
		EnableButton(idx, "帐号管理", "切换账户");
		// Slot 0 gets key "0", and idx++ leaves idx at 1 for any next slot. Keys "1" and "2" have
		// no action, so clicks on those slots only log.
		callbackDict[(idx++).ToString()] = () => {
			
			UCGameSdk.Instance.Logout((rs) => {
				if (rs.Success) {
					AndroidUtil.Instance.RestartApp();
				}
			});
		};
		
		Grid.repositionNow = true;
	}
	
	private void EnableButton(int idx, string title, string btnLabel) {
		SettingItems[idx].SetActive(true);
		FunctionalLabels[idx].text = title;
		FunctionalButtons[idx].gameObject.GetComponentInChildren<UILabel>().text = btnLabel;
	}
	
	// Use this for initialization
	void Start ()
	{
		MusicOn = LocalMusicOn;
		// Only updates the switch sprites (1 = on, 0 = off); no message is sent back.
		MusicSwitcher.SetSwitchButtonOn(LocalMusicOn ? 1 : 0);
		
	}
	
	void OnMusicSwitcherClicked(int idx) {
		MusicOn = (idx == 1);
		Common.DataTracking.SendBtnClickEvent("音乐开关_" + idx, Common.TrackingModule.设置);
	}
	
	void OnCleanCacheClick() {
		GLUtils.PopupWindowSystemConfirm((button) => {
			PopupSystemConfirm.Dispose();
			if (button == MessageBox.ButtonType.Confirm) {
				GLUtils.ForceClearCache();
				AndroidUtil.Instance.RestartApp();
			}
		}, "缓存清除成功后将重启游戏, 是否继续?");
	}
	
	void DoCallback(string key) {
		GameLog.Log("SettingController ---- calback: " + key );
		if (callbackDict.ContainsKey(key)) {
			callbackDict[key]();
		}
	}
	
	void OnFunctional0Clicked() {
		DoCallback("0");
	}
	
	void OnFunctional1Clicked() {
		DoCallback("1");
	}
	
	void OnFunctional2Clicked() {
		DoCallback("2");
	}
}
