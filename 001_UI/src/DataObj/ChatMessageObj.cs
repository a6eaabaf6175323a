/*
 * Holds one chat message parsed from server data and formats it as a colored display line. The
 * prefix is chosen by comparing the numeric Type against the ChatType values.
 */
using System.Collections;
using Common;

namespace DataObj
{
	public class ChatMessageObj
	{
		public enum ChatType
		{
			PrivateChat = 1,
			WorldChat = 0,
			GuildChat = 2,
			SystemChat = -1
		}

		public string ToPlayerId;
		public string ToPlayerName;
		/// <summary>
		/// Stored as a raw int. It is compared through GetHashCode, which for an enum returns its
		/// underlying value, such as 1 for PrivateChat.
		/// </summary>
		public int Type;
		public string Message;
		public string FromPlayerId;
		public string FromPlayerName;
		public int SendTime;

		public ChatMessageObj()
		{
		}

		public void InitData(IDictionary data)
		{
			if (data.Contains("to"))
			{
				ToPlayerId = IDictionaryExtention.GetValue<string>(data, "to");
			}
			if (data.Contains("type"))
			{
				Type = IDictionaryExtention.GetValue<int>(data, "type");
			}
			if (data.Contains("content"))
			{
				Message = IDictionaryExtention.GetValue<string>(data, "content");
			}
			if (data.Contains("from"))
			{
				FromPlayerId = IDictionaryExtention.GetValue<string>(data, "from");
			}
			if (data.Contains("fromM"))
			{
				FromPlayerName = IDictionaryExtention.GetValue<string>(data, "fromM");
			}
			if (data.Contains("sendTime"))
			{
				SendTime = IDictionaryExtention.GetValue<int>(data, "sendTime");
			}
		}

		public string GetShowMessage()
		{
			string msg = string.Empty;
			string formName = FromPlayerName;
			// Messages sent by the current player show the self label instead of the sender's
			// name. Guild lines use FromPlayerName directly and skip this swap.
			if (GlobalData.Player.Name.Equals(FromPlayerName))
			{
				formName = "我";
			}
			if (Type == ChatType.PrivateChat.GetHashCode())
			{
				// This writes the field itself, so an empty recipient stays as the self label on
				// later calls.
				if (string.IsNullOrEmpty(ToPlayerName))
				{
					ToPlayerName = "我";
				}
				msg = "[0c82f5][私聊][-][f0ce87][" + formName + "][-]对[f0ce87][" + ToPlayerName + "][-]说[-][ffffff]:" +
						Message;
			}
			else if (Type == ChatType.GuildChat.GetHashCode())
			{
				msg = "[f2d827][公会][-][f0ce87][" + FromPlayerName + "][-][ffffff]:" + Message;
			}
			else if (Type == ChatType.WorldChat.GetHashCode())
			{
				msg = "[65bb2c][世界][-][f0ce87][" + formName + "][-][ffffff]:" + Message;
			}
			else if (Type == ChatType.SystemChat.GetHashCode())
			{
				msg = "[f37d0a][系统][-][ffffff]" + Message + "[-]";
			}
			// An unmatched Type value returns an empty string.
			return msg;
		}
	}
}
