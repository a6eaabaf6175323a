/*
 * Popup for editing the union notice. It trims the input, filters banned words and sends the
 * update. On success it builds a UnionObj from the server reply for onChangeComplete and closes.
 * Unlike the aim editor, it has no length limit.
 */
using UnityEngine;
using System.Collections;
using DataObj;
using Common;

public class WindowAlterUnionNotice : AutoClosable {
	public UIInput InputNotice;

	public OnChangeComplete onChangeComplete;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public string DefaultMsg
	{
		set
		{
			InputNotice.text = value;
		}
	}
	
	private void OnAlterBtnClick()
	{
		string msg = InputNotice.text;
		if(string.IsNullOrEmpty(msg))
		{
			MessageBox.PopupMessage("请输入公告内容");
			return;
		}
		// Trimming happens after the empty check, and the trimmed text is what gets filtered and
		// sent.
		msg = msg.Trim();
		FilterWord filter = FilterWord.BadWordFilter;
		msg = filter.Filter(msg);
		// Any illegal words reported by the filter block the request and are listed in the
		// message.
		if(!string.IsNullOrEmpty(filter.IllegalWordsText))
		{
			MessageBox.PopupMessage(string.Format("含有非法字符: {0}", filter.IllegalWordsText));
			return;
		}
		Waiting.Display();
		RemoteClient.Instance.UpdateNotice(GlobalData.Player.UnionId, msg, result => {
			Waiting.RemoveAll();
			if(result.IsSuccess)
			{
				if(onChangeComplete != null)
				{
					UnionObj info = new UnionObj();
					info.InitData(result.Data as System.Collections.IDictionary);
					onChangeComplete(info);
				}
				OnCloseBtnClick();
			}
		});
	}
	
	private void OnCloseBtnClick()
	{
		GlobalUtils.DestroyGameObject(this.gameObject);
		GlobalUtils.UnloadGameObject("Prefab/Union/PopupAlterUnionNotice");
	}
	
	public override void Display()
	{
		
	}
	
	public override void Close(MessageBox.ButtonType type)
	{
		// Closing through MessageBox destroys the window and unloads its prefab, the same as the
		// close button.
		OnCloseBtnClick();
	}
	
	public delegate void OnChangeComplete(UnionObj unionObj);
}
