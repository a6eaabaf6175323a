/*
 * Donation popup with a gold input and a diamond input. The caller picks the mode with Type, then
 * sets the steps, defaults and maximums. The donate button rounds each amount down to its step,
 * writes the rounded values back into the inputs, and passes them to onDonateBtnClick. Start sets
 * each input's type and shows the window through MessageBox.
 */
using UnityEngine;
using Common;
using DataObj;

public class WindowDonate : AutoClosable {
	public enum DonateType
	{
		Gold,
		Coin,
		Both
	}
	
	public DonateInput GoldDonate;
	public DonateInput CoinDonate;
	public OnDonateBtnClickCallback onDonateBtnClick;
	
	/// <summary>
	/// Local y that the single visible input is moved to when only one currency is shown.
	/// </summary>
	private int centerY = 38;
	
	private int _goldMinStep;
	private int _coinMinStep;
	private int _goldMaxVal;
	private int _coinMaxVal;
	private DonateType _type;

	// Use this for initialization
	void Start () {
		GoldDonate.Type = DonateInput.DonateInputType.Gold;
		CoinDonate.Type = DonateInput.DonateInputType.Coin;
		MessageBox.ShowPopupWindow(this);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public int GoldMinStep
	{
		set
		{
			this._goldMinStep = value;
			GoldDonate.MinStep = value;
		}
	}
	
	public int CoinMinStep
	{
		set
		{
			this._coinMinStep = value;
			CoinDonate.MinStep = value;
		}
	}
	
	public int GoldDefaultValue
	{
		set 
		{
			// The default is clamped to the player's balance; a default of 10000 with 6500 gold
			// gives 6500.
			if(GlobalData.Player.Gold < value)
			{
				value = (int)GlobalData.Player.Gold;
			}
			GoldDonate.DefaltValue = value;
		}
	}
	
	public int CoinDefaultValue
	{
		set 
		{
			if(GlobalData.Player.CoinAll < value)
			{
				value = GlobalData.Player.CoinAll;
			}
			CoinDonate.DefaltValue = value;
		}
	}

	public int GoldMaxValue
	{
		private get
		{
			return _goldMaxVal;
		}
		set
		{
			_goldMaxVal = value;
			// The maximum is rounded down to a multiple of the step, so GoldMinStep must be set
			// first and be nonzero. A quota of 125000 with a 10000 step gives 120000.
			GoldDonate.MaxValue = (_goldMaxVal / _goldMinStep) * _goldMinStep;
		}
	}
	
	public int CoinMaxValue
	{
		private get
		{
			return _coinMaxVal;
		}
		set
		{
			_coinMaxVal = value;
			CoinDonate.MaxValue = (_coinMaxVal / _coinMinStep) * _coinMinStep;
		}
	}
	
	public DonateType Type
	{
		get
		{
			return _type;
		}
		set
		{
			this._type = value;
			// Both keeps the inputs where the prefab places them; a single mode hides the other
			// input and moves the shown one to centerY.
			switch(value)
			{
				case DonateType.Both:
					GoldDonate.gameObject.SetActive(true);
					CoinDonate.gameObject.SetActive(true);
					break;
				case DonateType.Gold:
					GoldDonate.gameObject.SetActive(true);
					CoinDonate.gameObject.SetActive(false);
					Vector3 posG = GoldDonate.transform.localPosition;
					posG.y = centerY;
					GoldDonate.transform.localPosition = posG;
					break;
				case DonateType.Coin:
					GoldDonate.gameObject.SetActive(false);
					CoinDonate.gameObject.SetActive(true);
					Vector3 posC = CoinDonate.transform.localPosition;
					posC.y = centerY;
					CoinDonate.transform.localPosition = posC;
					break;
			}
		}
	}    
	
	public delegate void OnDonateBtnClickCallback(int gold, int coin);
	
	private void OnDonateBtnClick()
	{
		int goldNum = GoldDonate.CurrentValue;
		// A negative amount is rejected only if that currency's input is shown in the current
		// mode.
		if(goldNum < 0)
		{
			if(Type == DonateType.Gold || Type == DonateType.Both)
			{
				MessageBox.PopupMessage("捐赠金币无效");
				return;
			}
		} 
		int coinNum = CoinDonate.CurrentValue;
		if(coinNum < 0)
		{
			if(Type == DonateType.Coin || Type == DonateType.Both)
			{
				MessageBox.PopupMessage("捐赠钻石无效");
				return;
			}
		}
		
		// Integer division rounds down, so 25000 with a 10000 step becomes 20000 and 9999 becomes
		// 0. The input field then shows the rounded value.
		goldNum = (goldNum / _goldMinStep) * _goldMinStep;
		GoldDonate.InputAmount.text = goldNum.ToString();
		if(goldNum > 0 && goldNum < _goldMinStep)
		{
			MessageBox.PopupMessage(string.Format("捐献金币请输入{0}的整数倍", _goldMinStep));
			return;
		}

		coinNum = (coinNum / _coinMinStep) * _coinMinStep;
		CoinDonate.InputAmount.text = coinNum.ToString();
		if(coinNum > 0 && coinNum < _coinMinStep)
		{
			MessageBox.PopupMessage(string.Format("捐献钻石请输入{0}的整数倍", _coinMinStep));
			return;
		}
		
		// Balance checks and the request are left to the callback, and this window stays open
		// after the callback runs.
		if(onDonateBtnClick != null)
		{
			onDonateBtnClick(goldNum, coinNum);
		}
	}
	
	public void OnCloseBtnClick()
	{
		// Destroys this instance and unloads the donation prefab; the summary item calls this
		// after a successful donation.
		GlobalUtils.DestroyGameObject(this.gameObject);
		GlobalUtils.UnloadGameObject("Prefab/Union/PopupDonate");
	}
	
	public override void Display()
	{
		
	}
	
	public override void Close(MessageBox.ButtonType type)
	{
		
	}
}
