/*
 * Popup for editing the union aim. It checks the input, filters banned words and sends the update
 * to the server. On success it builds a UnionObj from the reply, passes it to onChangeComplete,
 * and closes itself.
 */
using UnityEngine;
using System.Collections;
using DataObj;
using Common;

public class WindowAlterUnionAim : AutoClosable {
	public UIInput InputAim;
	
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
			InputAim.text = value;
		}
	}
	
	private void OnAlterBtnClick()
	{
		string msg = InputAim.text;
		if(string.IsNullOrEmpty(msg))
		{
			MessageBox.PopupMessage("请输入宗旨内容");
			return;
		}
		// The length limit is checked on the trimmed text, so leading and trailing spaces don't
		// count; 20 characters with two surrounding spaces still passes.
		msg = msg.Trim();
		if(msg.Length > 20)
		{
			MessageBox.PopupMessage("公会宗旨最长20个字符");
			return;
		}
		FilterWord filter = FilterWord.BadWordFilter;
		msg = filter.Filter(msg);
		// If the filter reports any illegal words, they are shown and nothing is sent.
		if(!string.IsNullOrEmpty(filter.IllegalWordsText))
		{
			MessageBox.PopupMessage(string.Format("含有非法字符: {0}", filter.IllegalWordsText));
			return;
		}
		Waiting.Display();
		RemoteClient.Instance.UpdateAim(GlobalData.Player.UnionId, msg, result => {
			Waiting.RemoveAll();
			if(result.IsSuccess)
			{
				if(onChangeComplete != null)
				{
					UnionObj info = new UnionObj();
					// The reply's Data is read as the union's full dictionary to build the object
					// handed to the caller.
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
		// The prefab is unloaded after its instance is destroyed.
		GlobalUtils.UnloadGameObject("Prefab/Union/PopupAlterUnionAim");
	}
	
	public override void Display()
	{
		
	}
	
	public override void Close(MessageBox.ButtonType type)
	{
	}
	
	public delegate void OnChangeComplete(UnionObj unionObj);
}
