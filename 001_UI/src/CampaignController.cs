/*
 * Runs the campaign screen: it switches between the story list and a story's stage map, and starts
 * a stage fight or sweep. Entering a story loads its map asynchronously and keeps the resource
 * name so BackToStory can unload it. Entering a stage checks the daily quota and energy and may
 * first play the stage's story dialogue. It then shows a confirm popup whose buttons ask the
 * server to fight or sweep. A fight's result arrives from the server and is handed to
 * BattleLoader, with callbacks for rewards and tracking.
 */
using System;
using System.Collections.Generic;
using Common;
using UI.Loading;
using DataObj;
using UnityEngine;
using Battle;

public class CampaignController : MonoBehaviour {
	/// <summary>
	/// Set in Awake; the last instance to wake wins.
	/// </summary>
	public static CampaignController Instance { get; private set; }

	public StorySelector StorySltr;
	public StageSelector StageSltr;
	public UIButton CornerButton;
	public UIButtonMessage CornerBtnMsg;
	public UILabel CornerLabel;
	public DialogueController DialogueCtrl;

	public ObjectHolder Holder;

	private string _pStory;
	private static RemoteService.ResultHandler we;

    private void Awake() {
		Instance = this;
		// The corner button points at this object and stays disabled until Start.
		CornerBtnMsg.target = gameObject;
		CornerButton.isEnabled = false;
	}

	private void Start() {
		StorySltr.gameObject.SetActive(true);
		CornerButton.isEnabled = true;
    }

	/// <summary>
	/// Rebinds the corner button's label and the message it sends.
	/// </summary>
	public void SetCornerButton(string label, GameObject target, string funcName) {
		CornerLabel.text = label;
		CornerBtnMsg.target = target;
		CornerBtnMsg.functionName = funcName; 
	}

	public void BackToStory() {
		StorySltr.gameObject.SetActive(true);
		StageSltr.gameObject.SetActive(false);

		ResourceLoader.UnloadImmediate(_pStory);
		_pStory = null;
	}

	public void EnterStory(StoryController sCtrl) {
		var story = sCtrl.CorrStory;
		// The resource name is built from the story id and kept until BackToStory unloads it.
		_pStory = "StageMap" + story.Id;
        var ctrl = LoadingMainController.ShowCircle();
		// The callback closes the loading circle first; on a null result the selectors stay as
		// they were.
		ResourceLoader.LoadAsync(_pStory, (ProgressController)ctrl, o => {
			ctrl.Close();
			if (o == null) {
				GameLog.LogError("NULL OBJECT");
				return;
			} 
			var bigmap = Instantiate(o) as GameObject;
			var sm = bigmap.GetComponent<StageMapCtrl>();
			sm.FillStages(story, Holder.GetByName("StageInfo"));

			StorySltr.gameObject.SetActive(false);
			StageSltr.gameObject.SetActive(true);
			StageSltr.FillStageMap(sm);
		});

		// Dispatched at once, before the map has loaded.
		EventDespatcher.Instance.despatch("gui_into_story", gameObject);
	}

	//进入小关
	public void EnterCompaign(Stage stage) {
		EventDespatcher.Instance.despatch("gui_into_stage", gameObject);
	    // Quota is checked first, then energy; failing either shows a popup and stops.
	    if (stage.Quota <= 0) {
			MessageBox.PopupMessage("本日的挑战次数已用完,请明天继续挑战.");
			return;
	    }
		if (GlobalData.Player.Afp < GlobalData.Player.StoryBattleObj.AfpPerStage) {
            MessageBox.PopupEnergyRecovery();
			return;
		}

		//剧情
		if (stage.Status == Stage.StageStatus.InProgressing && GlobalData.Player.StoryBattleObj.ShouldShowDialog) {
			//保存
			var stageId = stage.Id;
			RemoteClient.Instance.SaveStoryBattleDialog(stageId, null);


			var dialogsConfig = ConfigUtil.GetConfig<List<object>>(string.Format("storyDialog/{0}", stageId));
			GameLog.Log("current stage id = " + stageId);
            List<Dialogue> dialogues = new List<Dialogue>();
            // Stage 1 differs only in that each '#' in a line is replaced with the player's name.
            if (stageId == 1) {
                foreach (System.Collections.IDictionary dialog in dialogsConfig) {
					var id = dialog.GetValue<int>("id");
					string role = dialog.GetValue<string>("role"); // "Player", "Enemy"
					string content = dialog.GetValue<string>("dialog").Replace("#", GlobalData.Player.Name);
					var speaker = role.Equals("Player") ? Dialogue.DialogueSpeaker.Player : Dialogue.DialogueSpeaker.Npc;
                    
					int halfId;
					string unitName;
					// Id -1 is a fixed speaker with portrait 0, id 0 is the first hero of the
					// player's battle list, and any other id is read as a hero with that id.
					switch (id) {
						case -1:
							halfId = 0;
							unitName = "精灵仙女";
							break;
						case 0:
							var heroId = GlobalData.Player.HeroInfo.BattleHeroList[0];
							halfId = GlobalData.Player.HeroInfo.HeroDic[heroId].HeroId;
							unitName = GlobalData.Player.HeroInfo.HeroDic[heroId].HeroName;
							break;
						default:
							halfId = id;
							unitName = new HeroObj() { HeroId = id }.HeroName;
							break;
					}

					dialogues.Add(new Dialogue(speaker, halfId, unitName, content));
                }
            } else {
				foreach (System.Collections.IDictionary dialog in dialogsConfig) {
					var id = dialog.GetValue<int>("id");
					string role = dialog.GetValue<string>("role"); // "Player", "Enemy"
					string content = dialog.GetValue<string>("dialog");
					var speaker = role.Equals("Player") ? Dialogue.DialogueSpeaker.Player : Dialogue.DialogueSpeaker.Npc;

					int halfId;
					string unitName;
					switch (id) {
						case -1:
							halfId = 0;
							unitName = "精灵仙女";
							break;
						case 0:
							var heroId = GlobalData.Player.HeroInfo.BattleHeroList[0];
							halfId = GlobalData.Player.HeroInfo.HeroDic[heroId].HeroId;
							unitName = GlobalData.Player.HeroInfo.HeroDic[heroId].HeroName;
							break;
						default:
							halfId = id;
							unitName = new HeroObj() { HeroId = id }.HeroName;
							break;
					}

					dialogues.Add(new Dialogue(speaker, halfId, unitName, content));
				}
			}
			// The confirm popup opens only after the dialogue ends.
			DialogueCtrl.StartDialog(dialogues, () => ShowConfirmPopup(stage));

		} else {
			ShowConfirmPopup(stage);
		}
	    
	}
    private void ShowConfirmPopup(Stage stage) {
        // A StageType above 0 gets the boss popup, which offers only fighting; normal stages also
        // offer a sweep, whose count arrives in args.
        if (stage.StageType > 0) {
            MessageBox.PopupWindowBossStage(stage, (button, args) => {
                if (button == MessageBox.ButtonType.Confirm) {
                    StartCampaign(stage);
                }
            });
        } else {
            MessageBox.PopupWindowNormalStage(stage, (MessageBox.ButtonType button, object args) => {
                if (button == MessageBox.ButtonType.Confirm) {
                    StartCampaign(stage);
                }
                if (button == MessageBox.ButtonType.Functional) {
                    StartAutoCampaign(stage, Convert.ToInt32(args));
                }
            });
        }
    }
	/// <summary>
	/// Sweeps the stage the chosen number of times on the server and shows the returned result; a
	/// failed call or non-dictionary data only removes the waiting overlay.
	/// </summary>
	private void StartAutoCampaign(Stage stage, int times) {
		GameLog.Log("AutoCampaign Id = " + stage.Id + " Count = " + times);
		//发送跟踪指令
		DataTracking.SendBtnClickEvent("扫荡次数_"+times, TrackingModule.战役);
		Waiting.Display();
		RemoteClient.Instance.SweepStoryBattle(stage.Id, times,
			result => {
				Waiting.RemoveAll();
				if (result.IsSuccess) {
					var data = result.Data as System.Collections.IDictionary;
					if (data == null) {
						return;
					}
					var btlResult = BattleResultObj.NewResultWithoutLog(data);
					MessageBox.PopupBattleResult(btlResult, GlobalUtils.GetStretchGameObject(), null, false);
				}
			});
	}

	private void StartCampaign(Stage stage) {
		GameLog.Log("Campaign Id = " + stage.Id);
		Waiting.Display();
		// The battle outcome comes in the server's reply and is passed to BattleLoader to play
		// back.
		RemoteClient.Instance.StoryBattle(stage.Id,
			result => {
				Waiting.RemoveAll();
				if (result.IsSuccess) {
					var data = result.Data as System.Collections.IDictionary;
					if (data == null) {
						return;
					}

					var missionId = stage.Alias;
					//发送跟踪指令
					DataTracking.SendBtnClickEvent("进入小关_"+stage.Name,TrackingModule.战役);
					DataTracking.MissionBegin("BATTLE_CAMPAIGN_" + missionId);

					var btlResult = BattleResultObj.NewResultWithoutLog(data);
					var settings = new BattleSettsings(PlayType.Normal);

					// Skipping is allowed only above level 20 and on stages graded above 2.
					settings.IsSkippable = GlobalData.Player.Level > 20 && stage.Grade > 2;
					// Both callbacks ignore skipped. On a win, rewards are shown and the story
					// data reloaded; on a loss, only the failure is tracked.
					settings.OnFinishSwitchBack = skipped => {
						if (btlResult.Result) {
							MessageBox.PopupRewardDialogFromIDict(data);	
						}
					}; 
					settings.OnStartSwitchBack = skipped => {
                        if (btlResult.Result) {
                            StoryLoader.Instance.ReloadStory();
                            DataTracking.MissionComplete("BATTLE_CAMPAIGN_" + missionId);
                        } else {
                            DataTracking.MissionFailed("BATTLE_CAMPAIGN_" + missionId, "BATTLE_FAILED");
                        }
					};

					DataTracking.SendTrackingEvent("战斗_" + stage.Name, TrackingParam.跟踪3级, TrackingModule.跟踪);
					BattleLoader.Instance.StartBattle(btlResult, settings);
				}
			});
	}
}
