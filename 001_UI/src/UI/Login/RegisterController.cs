/*
 * Handles account registration. The inputs are checked and the account is registered. On success
 * the name and password are written into the local "loginData" config and saved. A login is then
 * sent with the same credentials. If the login succeeds with dictionary data, that data goes to
 * OnLoginComplete. A failed registration or login only removes the waiting indicator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Common;
using UnityEngine;

namespace UI.Login
{
    public class RegisterController : MonoBehaviour
    {
        /// <summary>
        /// Anchored at both ends and using +, so the whole string must be one or more letters,
        /// digits or underscores.
        /// </summary>
        private static Regex _regex = new Regex("^[a-zA-Z0-9_]+$");
        public UIInput InputAccount;
        public UIInput InputPassword;
        public UIInput InputPasswordConfirm;

        /// <summary>
        /// 登录后成功后的回调函数
        /// </summary>
        public CallbackFunction<System.Collections.IDictionary> OnLoginComplete;

        private void OnResetBtnClick()
        {
            InputAccount.text = string.Empty;
            InputPassword.text = string.Empty;
            InputPasswordConfirm.text = string.Empty;
        }

        private void OnRegisterBtnClick()
        {
            // The account is trimmed and written back into the input; the password is not trimmed.
            InputAccount.text = InputAccount.text.Trim();
            if (InputAccount.text.Length < 1)
            {
                MessageBox.PopupMessage("请输入帐号");
                return;
            }
            // The checks run in order, so "ab" gets the minimum-length message before any
            // character check; a 5-character name with a space fails only at the regex.
            if (InputAccount.text.Length < 5)
            {
                MessageBox.PopupMessage("帐号最少为5个字符");
                return;
            }
            if (InputPassword.text.Length < 1)
            {
                MessageBox.PopupMessage("请输入密码");
                return;
            }
            if (InputPassword.text != InputPasswordConfirm.text)
            {
                MessageBox.PopupMessage("两次输入的密码不一致, 请重新输入密码");
                return;
            }
            // The character check comes after the match check, so a mismatch is reported even if
            // both passwords hold invalid characters.
            if (!_regex.IsMatch(InputAccount.text))
            {
                MessageBox.PopupMessage("账号只能由字母、数字和下划线组成");
                return;
            }
            if (!_regex.IsMatch(InputPassword.text))
            {
                MessageBox.PopupMessage("密码只能由字母、数字和下划线组成");
                return;
            }

            Waiting.Display();
            var param = new Dictionary<string, object>();
            // Copied now, so the callbacks use the values from the click even if the inputs change
            // while the request is pending.
            var loginName = InputAccount.text;
            var password = InputPassword.text;
            param["loginName"] = loginName;
            param["password"] = password;

            RemoteClient.Instance.Register(
                param,
                result =>
                {
                    Waiting.RemoveAll();
                    if (result.IsSuccess)
                    {
                        // An existing loginData dictionary is reused, so keys other than the two
                        // below are kept.
                        var dict = (IDictionary)LocalStorage.Instance.GetConfigFromLocal("loginData");
                        if (dict == null)
                        {
                            dict = new Dictionary<string, object>();
                        }
                        dict["accountName"] = loginName;
                        dict["accountPassword"] = password;
                        LocalStorage.Instance.LocalConfig["loginData"] = dict;
                        LocalStorage.Instance.SaveLocalConfig();

                        Waiting.Display();
                        RemoteClient.Instance.Login(
                            loginName,
                            password,
                            rs =>
                            {
                                Waiting.RemoveAll();
                                // The listener runs only on a successful login with dictionary
                                // data and a subscriber set; otherwise nothing further happens.
                                if (rs.IsSuccess && OnLoginComplete != null && rs.Data is IDictionary)
                                {
                                    OnLoginComplete(rs.Data as IDictionary);
                                }
                            });
                    }
                });
        }

        private void Start()
        {
        }

        private void Update()
        {
        }
    }
}
