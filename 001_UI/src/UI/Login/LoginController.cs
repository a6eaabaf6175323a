/*
 * Runs the login scene from platform SDK sign-in through server choice to entering the main scene
 * or role creation. Awake hides every sub-panel, wires the panels' callbacks and starts the SDK
 * login. That login then sends the SDK session to the game server. A successful login shows the
 * server list. Choosing a server fetches player info, which either loads the role-creation prefabs
 * or switches scenes behind a loading screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using UI.Loading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UI.Login
{
    public class LoginController : MonoBehaviour
    {
        public UICamera MainCam;
        public LoginPanelController ControllerLoginPanel;
        public ServerInfoController ControllerServerInfo;
        public RegisterController ControllerRegister;
        public LoginOtherPlaformController ControllerOtherPlaform;
        public GameObject LogoGo;
        public UITexture BgTexture;
        public Texture2D CreateRoleTex;

        /// <summary>
        /// Set by the first SDK login callback, success or failure. After that, pausing or pressing
        /// Escape no longer switches to the other-platform panel.
        /// </summary>
        private bool _isLoginPlatformFinished = false;

        public string MainPageSence = "Navigation";

        private string[] _prefabs = new string[] { "PreCreateRole", "PanelCreateRole" };

        void Awake() {
            DataTracking.SendTrackingEvent("Login场景加载完毕", TrackingParam.加载, TrackingModule.跟踪);

            EnableController(null);

            ControllerLoginPanel.OnLoginComplete = this.OnLoginComplete;
            ControllerRegister.OnLoginComplete = this.OnLoginComplete;
            ControllerServerInfo.OnEnterGameCallback = this.OnEnterGameCallback;

            StartLogin();
        }

        /// <summary>
        /// If the app is paused while the SDK login is still open on a platform other than 1, the
        /// spinner is dropped and the fallback panel is shown.
        /// </summary>
        void OnApplicationPause(bool isPause) {
            if (isPause && !_isLoginPlatformFinished && GlobalData.CurrentPlatformId != 1)
            {
                Waiting.RemoveAll();
                EnableController(ControllerOtherPlaform);
            }
        }

        void LateUpdate() {
            if (Input.GetKeyDown(KeyCode.Escape) && !_isLoginPlatformFinished && GlobalData.CurrentPlatformId != 1)
            {
                Waiting.RemoveAll();
                EnableController(ControllerOtherPlaform);
            }
        }

        void StartLogin() {
            Waiting.Display(-1f);

            // The callback runs the server login only after the SDK succeeds. An SDK failure shows
            // a popup and the fallback panel.
            UCGameSdk.Instance.Login(false, null, delegate(UCGameSdkResult result)
            {
                _isLoginPlatformFinished = true;

                Waiting.RemoveAll();

                if (result.Success)
                {
                    UCGameSdk.Instance.CreateFloatButton();
                    UCGameSdk.Instance.ShowFloatButton(UcFloatButtonPlace.NdToolBarTopRight, true);

                    Dictionary<string, object> loginData = new Dictionary<string, object>
                    {
                        {"platformId", GlobalData.CurrentPlatformId},
                        {"sid", UCGameSdk.Instance.GetSid()},
                    };

                    Waiting.Display(-1f);

                    // 登陆GAME服务器
                    RemoteClient.Instance.Login(loginData,
                        delegate(RemoteService.RemoteServiceResponseResult gameLoginResult)
                            {
                                Waiting.RemoveAll();

                                // Only a dictionary payload can be handed on as server data. Any
                                // other result counts as a failure.
                                if (gameLoginResult.IsSuccess && gameLoginResult.Data is IDictionary)
                                {
                                    OnLoginComplete((IDictionary) gameLoginResult.Data);
                                }
                                else
                                {
                                    EnableController(ControllerOtherPlaform);
                                }

                                return; }
                        );
                }
                else
                {

                    MessageBox.PopupMessage("UC帐号登录失败，请重试");

                    EnableController(ControllerOtherPlaform);
                }
            });
        }

        /// <summary>
        /// Starts the SDK login again from the beginning.
        /// </summary>
        private void OnPlatformLoginBtnClick() {
            StartLogin();
            return;
        }

        /// <summary>
        /// The panel is activated before ServerData is assigned.
        /// </summary>
        private void OnLoginComplete(IDictionary param) {
            this.EnableController(this.ControllerServerInfo);
            this.ControllerServerInfo.ServerData = param;
        }

        public void EnterGame() {
            // Assigning the status replaces every flag, including InCreateRole. The loading
            // screen's OnEnable then sets InLoading again.
            GlobalData.Status = GlobalData.GameStatus.Normal;
            StartCoroutine(SwitchScene());
        }

        IEnumerator SwitchScene() {
            // If a loading screen is already showing, that one is reused with its existing layout.
            LoadingMainController ctrl = LoadingMainController.Show(LoadingMainController.LoadingType.FullScreen, LoadingMainController.LoadingAdType.Common);
            ctrl.UpdateProgress("正在进入主场景..", 0);

            // 卸载本场景
            UnloadResources();

            // 加载主场景
            ResourceLoader.LoadSceneAsync(MainPageSence, ctrl, delegate(IAssetBundle bundle)
            {
                // 切换到主场景
                ctrl.UpdateProgress("正在进入主场景..", 1);
                Application.LoadLevel(MainPageSence);
            });

            // The coroutine ends at once. The scene switch happens later in the load callback.
            yield break;
        }

        /// <summary>
        /// The server callback is detached while the request runs, so repeated taps cannot send a
        /// second request. Each failure path attaches it again.
        /// </summary>
        private void OnEnterGameCallback(ServerInfoController param) {
            Waiting.Display(-1f);

            ControllerServerInfo.OnEnterGameCallback = null;

            int serverId = param.SelectedServerId;
            GameLog.Log("serverId: " + serverId);

            RemoteClient.Instance.GetPlayerInfo(serverId, delegate(RemoteService.RemoteServiceResponseResult result) {
                Waiting.RemoveAll();
                DataTracking.SendTrackingEvent("获取用户信息完成", TrackingParam.跟踪3级, TrackingModule.跟踪);

              if (result.IsSuccess)
              {
                  GlobalData.CurrServerName = param.SelectedServerName;
                  GameLog.Log("server name:" + GlobalData.CurrServerName);

                  // Null player data means the account has no role on this server yet.
                  if (result.Data == null)
                  {
                      // 尚未创建角色
                      GlobalData.Status |= GlobalData.GameStatus.InCreateRole;

                      // 卸载登陆界面Prefab

                      EnableController(null);

                      LoadingMainController ctrl = LoadingMainController.ShowCircle();
                      ResourceLoader.LoadMultipleAsync(_prefabs, ctrl, 
                          delegate(LoadMultipleResult re)
                          {
                              ctrl.Close();

                              // The spinner is closed on both outcomes. On a load error the panels
                              // stay hidden and nothing else happens.
                              if (!re.CompleteWithoutError) return;

                              // Objs follow the order of _prefabs, so index 0 is PreCreateRole and
                              // index 1 is PanelCreateRole.
                              GameObject GoPreCreateRole = Object.Instantiate(re.Objs[0]) as GameObject;
                              PreCreateRole _preCreateRole = GoPreCreateRole.GetComponent<PreCreateRole>();
                              // The creation panel is added under this login object only when the
                              // pre-creation step calls back. The background and logo change at
                              // the same moment.
                              _preCreateRole.Callback = () =>
                                                            {
                                                                GameObject GoPanelCreateRole = Object.Instantiate(re.Objs[1]) as GameObject;
                                                                GlobalUtils.AddGameObjectChild(GoPanelCreateRole, gameObject, false);
                                                                GoPanelCreateRole.transform.localPosition = new Vector3(0,0,0);
                                                                BgTexture.mainTexture = CreateRoleTex;
                                                                BgTexture.alpha = 0.7f;
                                                                LogoGo.SetActive(false);
                                                            };
                              GlobalUtils.AddGameObjectChild(GoPreCreateRole, GlobalUtils.GetStretchGameObject(), false);
                              GoPreCreateRole.transform.localPosition = Constants.POPUP_LOADING_CENTER;
                          });
                  }
                  else if (!string.IsNullOrEmpty(MainPageSence))
                  {
                      EnterGame();
                  }
              }
              else
                {
                    ControllerServerInfo.OnEnterGameCallback = OnEnterGameCallback;
                    if (!string.IsNullOrEmpty(result.ErrorMessage))
                    {
                        // CancelErrorProcess is set before this class shows its own popup.
                        result.CancelErrorProcess = true;
                        MessageBox.PopupMessage(result.ErrorMessage);
                    }
                }
            },
            delegate(RemoteService.RemoteServiceResponseResult result) {
               
                if (!result.IsSuccess)
                {
                    ControllerServerInfo.OnEnterGameCallback = OnEnterGameCallback;
                }
                if (!result.IsSuccess && !string.IsNullOrEmpty(result.ErrorMessage))
                {
                    result.CancelErrorProcess = true;
                    MessageBox.PopupMessage(result.ErrorMessage);
                    ControllerServerInfo.OnEnterGameCallback = OnEnterGameCallback;
                }

            });

        }

        private void OnRegisterBtnClick() {
            EnableController(ControllerRegister);
            DataTracking.SendBtnClickEvent("注册", TrackingModule.登录);
        }

        private void OnChangeAccountBtnClick() {
            EnableController(ControllerLoginPanel);
            DataTracking.SendBtnClickEvent("更换账号", TrackingModule.登录);
            return;
        }

        // local methods

        private void EnableController(MonoBehaviour controller) {
            MonoBehaviour[] controllerArr = new MonoBehaviour[] {
             ControllerLoginPanel, ControllerServerInfo, ControllerRegister, ControllerOtherPlaform 
            };
            foreach (MonoBehaviour con in controllerArr)
            {
                if (con == null || con.gameObject == null) continue;
                con.gameObject.SetActive(con == controller);
            }
        }

        // 卸载本场景的素材，除了Cache
        private void UnloadResources() {
            // Unloads the role-creation prefabs before the main scene loads.
            foreach (string preab in _prefabs)
            {
                ResourceLoader.UnloadImmediate(preab);                
            }
        }
    }
}
