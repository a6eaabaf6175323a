/*
 * Shows two daily springs, one for life and one for energy, with their durations and amounts taken
 * from config. Awake fills the labels and disables both buttons. Start asks the server which
 * springs can still be claimed today and enables only those. Each click handler claims one spring
 * by its key and disables its button on success. It then reports the configured amount, which is
 * read locally and not taken from the server reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using DataObj;
using RemoteService;
using UnityEngine;

public class DailyFountain : MonoBehaviour
{
	public UILabel Fountain1Time;
	public UILabel Fountain2Time;
	public UILabel Fountain1Afp;
	public UILabel Fountain2Afp;

	public UIButton Fountain1Btn;
	public UIButton Fountain2Btn;

	private int _fountain1Afp;
	private int _fountain2Afp;

	void Awake()
	{
		Fountain1Time.text = ConfigUtil.GetConfig<string>("main/dailySpring/life/durationDesc");
		Fountain1Afp.text = ConfigUtil.GetConfig<string>("main/dailySpring/life/afpDesc");
		_fountain1Afp = ConfigUtil.GetConfig<int>("main/dailySpring/life/afp");
		
		Fountain2Time.text = ConfigUtil.GetConfig<string>("main/dailySpring/energy/durationDesc");
		Fountain2Afp.text = ConfigUtil.GetConfig<string>("main/dailySpring/energy/afpDesc");
		_fountain2Afp = ConfigUtil.GetConfig<int>("main/dailySpring/energy/afp");
		
		// Both buttons stay disabled until the server reply enables them, so a failed query leaves
		// neither claimable.
		Fountain1Btn.isEnabled = false;
		Fountain2Btn.isEnabled = false;
	}
	
	void Start()
	{
		Waiting.Display();
		RemoteClient.Instance.LoadDailySpring((result) =>
		{
			Waiting.RemoveAll();
			if (result.IsSuccess)
			{
				IDictionary spring = result.Data as IDictionary;
				if (spring != null)
				{
					// Button state follows the server flags for "life" and "energy".
					Fountain1Btn.isEnabled = Convert.ToBoolean(spring["life"]);
					Fountain2Btn.isEnabled = Convert.ToBoolean(spring["energy"]);
				}
			}
		});
	}

	void OnRenew1Clicked()
	{
		Waiting.Display();
		RemoteClient.Instance.GetDailySpringAwd("life", (result) =>
		{
			Waiting.RemoveAll();
			if (result.IsSuccess)
			{
				Fountain1Btn.isEnabled = false;
				MessageBox.PopupMessage(string.Format("获得{0}体力", _fountain1Afp));
			}
		});
        
        // The click is tracked straight away, before the claim reply arrives.
        DataTracking.SendBtnClickEvent("生命之泉恢复_1_点击",TrackingModule.秘境);
	}

	void OnRenew2Clicked()
	{
		Waiting.Display();
		RemoteClient.Instance.GetDailySpringAwd("energy", (result) =>
		{
			Waiting.RemoveAll();
			if (result.IsSuccess)
			{
				Fountain2Btn.isEnabled = false;
				MessageBox.PopupMessage(string.Format("获得{0}体力", _fountain2Afp));
			}
		});
        
        DataTracking.SendBtnClickEvent("生命之泉恢复_2_点击",TrackingModule.秘境);
	}
}
