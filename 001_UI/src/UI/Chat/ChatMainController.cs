/*
 * The chat screen with world, guild and private channels, all drawn from one message cache on
 * GlobalData.Player. Start shows the current channel and starts polling: RequestMessages runs at
 * once and then every RefreshInterval seconds. New messages are added to the cache, the oldest are
 * trimmed past MaxMsgNum, and the label is redrawn. A successful send clears the input and polls
 * at once. Switching channel only refilters the cache and does not ask the server.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using DataObj;
using UnityEngine;

namespace UI.Chat
{
    /// <summary>
    /// 聊天: 世界/公会/私聊三个频道, 定时向服务器取新消息, 缓存在 GlobalData.Player.msgCacheList.
    /// </summary>
    public class ChatMainController : MonoBehaviour
    {
        /// <summary>
        /// A limit for all channels together, since they share one cache.
        /// </summary>
        private const int MaxMsgNum = 50;
        private const float RefreshInterval = 10f;

        public UILabel LabelMessages;
        public UIInput InputMsg;
        /** 私聊对象名 */
        public UIInput InputTarget;

        private ChatMessageObj.ChatType _currType = ChatMessageObj.ChatType.WorldChat;

        void Start()
        {
            SwitchType(_currType);
            // Unity calls the method by its string name, so a rename must change this string too.
            // Delay 0 means the first request goes out immediately.
            InvokeRepeating("RequestMessages", 0f, RefreshInterval);
        }

        /// <summary>
        /// 切到私聊并以 msg 的发送者为对象 (Navigation.ToPrivateChat 把对方名字放在 FromPlayerName).
        /// </summary>
        public void GoToPrivateChat(ChatMessageObj msg)
        {
            // The name is set before switching, so it is already in the field when that field
            // becomes visible.
            InputTarget.text = msg.FromPlayerName;
            SwitchType(ChatMessageObj.ChatType.PrivateChat);
        }

        #region Event handler

        void OnWorldChatClick()
        {
            SwitchType(ChatMessageObj.ChatType.WorldChat);
        }

        void OnUnionChatClick()
        {
            // UnionId 0 or below means no guild, and the channel stays unchanged.
            if (GlobalData.Player.UnionId <= 0)
            {
                MessageBox.PopupMessage("您还没有加入公会");
                return;
            }
            SwitchType(ChatMessageObj.ChatType.GuildChat);
        }

        void OnPrivateChatClick()
        {
            SwitchType(ChatMessageObj.ChatType.PrivateChat);
        }

        void OnSendBtnClick()
        {
            // Trimmed first, so a message of only spaces is rejected as empty.
            string content = InputMsg.text.Trim();
            if (string.IsNullOrEmpty(content))
            {
                MessageBox.PopupMessage("请输入聊天内容");
                return;
            }
            ChatMessageObj msg = new ChatMessageObj
            {
                Type = (int)_currType,
                Message = FilterWord.BadWordFilter.Filter(content, '*')
            };
            if (_currType == ChatMessageObj.ChatType.PrivateChat)
            {
                msg.ToPlayerName = InputTarget.text.Trim();
                // Private chat needs a target name after trimming; nothing is sent without one.
                if (string.IsNullOrEmpty(msg.ToPlayerName))
                {
                    MessageBox.PopupMessage("请输入私聊对象");
                    return;
                }
            }

            RemoteClient.Instance.SendMessage(msg, (result) =>
            {
                // Failed sends keep the typed text. A screen destroyed before the reply is left
                // untouched.
                if (!result.IsSuccess || this == null) return;
                InputMsg.text = string.Empty;
                RequestMessages();
            });
        }

        public void BackToMain()
        {
            Navigation.Instance.DisplayMainPage();
        }

        #endregion

        private void SwitchType(ChatMessageObj.ChatType type)
        {
            _currType = type;
            NGUITools.SetActive(InputTarget.gameObject, type == ChatMessageObj.ChatType.PrivateChat);
            ShowMessages();
        }

        /// <summary>
        /// 服务器返回自上次请求以来的新消息列表.
        /// </summary>
        private void RequestMessages()
        {
            RemoteClient.Instance.GetMessageList(null, (result) =>
            {
                IList list = result.Data as IList;
                // Ignores failed replies, a Data that is not a list, and a destroyed screen, so
                // the cache is unchanged in those cases.
                if (!result.IsSuccess || list == null || this == null) return;

                IList<ChatMessageObj> cache = GlobalData.Player.msgCacheList;
                foreach (object item in list)
                {
                    ChatMessageObj msg = new ChatMessageObj();
                    msg.InitData((IDictionary)item);
                    cache.Add(msg);
                }
                // Removes the oldest first. Example: 48 cached plus 5 new gives 53, so the first 3
                // are removed.
                while (cache.Count > MaxMsgNum)
                {
                    cache.RemoveAt(0);
                }
                ShowMessages();
            });
        }

        /// <summary>
        /// 世界频道同时显示系统消息.
        /// </summary>
        private void ShowMessages()
        {
            List<string> lines = new List<string>();
            foreach (ChatMessageObj msg in GlobalData.Player.msgCacheList)
            {
                // The world channel also shows system messages. Other channels show only their own
                // type.
                if (msg.Type == (int)_currType || (_currType == ChatMessageObj.ChatType.WorldChat && msg.Type == (int)ChatMessageObj.ChatType.SystemChat))
                {
                    lines.Add(msg.GetShowMessage());
                }
            }
            // With no matching messages the label becomes empty.
            LabelMessages.text = string.Join("\n", lines.ToArray());
        }
    }
}
