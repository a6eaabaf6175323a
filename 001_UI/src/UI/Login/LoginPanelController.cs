/*
 * Handles the three login choices on the login panel: the saved local credentials, a
 * server-generated auto account, and a typed account with password. Each choice shows the waiting
 * indicator, calls RemoteClient and, on success, records the method and credentials in the
 * "loginData" entry of LocalStorage. The server's dictionary then goes to OnLoginComplete. On any
 * failure the panel returns to the normal account view with the warning hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using Common;

namespace UI.Login
{
    public class LoginPanelController : MonoBehaviour
    {
        /// <summary>
        /// Key in loginData that records whether the last login was "local" or "account".
        /// </summary>
        public const string LastLoginMethodKey = "lastLoginMethod";


        public GameObject GoLoginNormal;
        public GameObject GoWarning;
        public UIInput InputAccount;
        public UIInput InputPassword;

        /// <summary>
        /// Receives the server's login dictionary. It is called only when it is set and the payload
        /// is a dictionary.
        /// </summary>
        public CallbackFunction<IDictionary> OnLoginComplete;

    
        // Use this for initialization
        void Awake() {
            // Starts in the normal login view with the warning hidden.
            OnChange2AccountLoginBtnClick();
        }

        void InitAccountInfo() {
            
            // Unlike the button handlers, this method does not check loginData for null before
            // reading it.
            IDictionary loginData = (IDictionary) LocalStorage.Instance.GetConfigFromLocal("loginData");
            IDictionary accountData = loginData;
            string accountName = accountData.GetValue<string>("accountName");
            string accountPassword = accountData.GetValue<string>("accountPassword");
            // The saved password is filled in only when a saved account name exists.
            if (!string.IsNullOrEmpty(accountName))
            {
        
                this.InputAccount.text = accountName;
                this.InputPassword.text = accountPassword;
            }
        }

        void Start() {
            InitAccountInfo();
        }

        /// <summary>
        /// Logs in with the local name and password saved by an earlier auto-registration.
        /// </summary>
        void OnLocalLoginBtnClick() {
            DataTracking.SendBtnClickEvent("免注册登录", TrackingModule.登录);
                IDictionary loginData = (IDictionary) LocalStorage.Instance.GetConfigFromLocal("loginData");
                if (loginData == null)
                {
                    loginData = new Dictionary<string, object>();
                }
     
                string localName = loginData.GetValue<string>("localName");
                string localPassword = loginData.GetValue<string>("localPassword");

                // Without a saved local name there is nothing to log in with, so the warning view
                // replaces the normal one.
                if (string.IsNullOrEmpty(localName))
                {
                    GoWarning.SetActive(true);
                    GoLoginNormal.SetActive(false);
                }
                else
                {
                    Waiting.Display(-1f);

                    RemoteClient.Instance.Login(localName, localPassword,
                                                delegate(RemoteService.RemoteServiceResponseResult result)
                                                    {
                                                        Waiting.RemoveAll();

                                                        if (result.IsSuccess)
                                                        {
                                                            // Only the method key changes here, and loginData is
                                                            // not written back into LocalConfig before saving.
                                                            loginData[LastLoginMethodKey] = "local";
                                                            LocalStorage.Instance.SaveLocalConfig();

                                                            if (OnLoginComplete != null && result.Data is IDictionary)
                                                            {
                                                                OnLoginComplete((IDictionary)result.Data);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            OnChange2AccountLoginBtnClick();
                                                        }

                                                        return;
                                                    }
                                                );
                }
        }

        /// <summary>
        /// A new dictionary is created if none is stored. It is filled only after the server
        /// answers.
        /// </summary>
        void OnAutoRegisterBtnClick() {
                IDictionary loginData = (IDictionary) LocalStorage.Instance.GetConfigFromLocal("loginData");
                if (loginData == null)
                {
                    loginData = new Dictionary<string, object>();
                }

                Waiting.Display(-1f);
                RemoteClient.Instance.AutoRegister(delegate(RemoteService.RemoteServiceResponseResult rs)
                                                       {
                                                           Waiting.RemoveAll();

                                                           if (rs.IsSuccess)
                                                           {
                                                               // The payload is cast before the dictionary check
                                                               // further down, so a successful reply is expected to
                                                               // be a dictionary.
                                                               IDictionary ret = (IDictionary)rs.Data;
                                                               string loginName = ret.GetValue<string>("loginName");
                                                               string password = ret.GetValue<string>("password");

                                                               // The generated credentials are stored as the local
                                                               // pair that OnLocalLoginBtnClick reads later.
                                                               loginData["localName"] = loginName;
                                                               loginData["localPassword"] = password;
                                                               loginData[LastLoginMethodKey] = "local";

                                                               // loginData is written back into LocalConfig before
                                                               // saving, so a newly created dictionary is persisted
                                                               // too.
                                                               LocalStorage.Instance.LocalConfig["loginData"] = loginData;
                                                               LocalStorage.Instance.SaveLocalConfig();

                                                               if (OnLoginComplete != null && rs.Data is IDictionary)
                                                               {
                                                                   OnLoginComplete((IDictionary) rs.Data);
                                                               }
                                                           }
                                                           else
                                                           {
                                                               OnChange2AccountLoginBtnClick();
                                                           }

                                                           return;
                                                       });
        }

        void OnAccountLoginBtnClick() {
            // Only the account name is trimmed. The password is sent exactly as typed.
            string loginName = InputAccount.text.Trim();
            string password = InputPassword.text;

            if (string.IsNullOrEmpty(loginName))
            {
                MessageBox.PopupMessage("请输入帐号");
                return;
            }


            Waiting.Display(-1f);

            RemoteClient.Instance.Login(loginName, password, delegate(RemoteService.RemoteServiceResponseResult result)
                                                                 {
                                                                     Waiting.RemoveAll();

                                                                     if (result.IsSuccess)
                                                                     {
                                                                         IDictionary loginData =
                                                                             (IDictionary)
                                                                             LocalStorage.Instance.GetConfigFromLocal(
                                                                                 "loginData");
                                                                         if (loginData == null)
                                                                         {
                                                                             loginData = new Dictionary<string, object>();
                                                                         }

                                                                         // The name and password are saved only after the
                                                                         // server accepts them, and InitAccountInfo refills
                                                                         // the fields from them next time.
                                                                         loginData["accountName"] = loginName;
                                                                         loginData["accountPassword"] = password;
                                                                         loginData[LastLoginMethodKey] = "account";

                                                                         LocalStorage.Instance.LocalConfig["loginData"] =
                                                                             loginData;
                                                                         LocalStorage.Instance.SaveLocalConfig();

                                                                         if (OnLoginComplete != null && result.Data is IDictionary)
                                                                         {
                                                                             OnLoginComplete((IDictionary)result.Data);
                                                                         }
                                                                     }
                                                                     else
                                                                     {
                                                                         OnChange2AccountLoginBtnClick();
                                                                     }

                                                                     return;
                                                                 });
            // The click is tracked as soon as the request is issued, on every click that gets past
            // the empty-name check.
            DataTracking.SendBtnClickEvent("帐号登陆", TrackingModule.登录);
        }

        void OnChange2AccountLoginBtnClick() {
            GoWarning.SetActive(false);
            GoLoginNormal.SetActive(true);
        }

        void OnForgotPasswordBtnClick() {
            return;
        }
    }
}
