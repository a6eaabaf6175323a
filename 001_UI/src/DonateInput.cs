/*
 * Wraps an NGUI input field where the player types a gold or coin donation amount, keeping it
 * within a cap, a step size and the player's balance. Start installs a per-keystroke validator
 * that drops non-digits and snaps over-cap input to MaxValue. MinStep should be set before
 * MaxValue, because the MaxValue setter rounds the cap down to a MinStep multiple. The default is
 * clamped to the cap whichever of the two is set last. The add and max button handlers cap the
 * value by GlobalData.Player.Gold or CoinAll, depending on Type.
 */
using UnityEngine;
using Common;

public class DonateInput : MonoBehaviour
{
	public UIInput InputAmount;
	
	public enum DonateInputType
	{
		Gold,
		Coin,
	}
	
	private DonateInputType _type;
	
	public DonateInputType Type
	{
		get{
			return _type;
		}
		set{
			_type = value;
		}
	}
	
	private int _defaultVal;
	/// <summary>
	/// -1 means no cap has been set yet, and the DefaltValue clamp only applies while the cap is
	/// positive.
	/// </summary>
	public int _maxVal = -1;
	
	void Start()
	{
		InputAmount.validator = Validator;
	}
	
	#region validator
	/// <summary>
	/// Returning '\0' rejects the typed character. For example, with MaxValue 500 and text "50",
	/// typing '9' gives 509, so the text becomes "500" and the '9' is dropped.
	/// </summary>
	private char Validator (string currentText, char nextChar)
	{
		var successChar = '\0';
		// no text, or not number
		if('0' > nextChar || nextChar > '9'){
			return successChar;
		}
		
		var number = int.Parse(currentText + nextChar);
		if(number > MaxValue){
			InputAmount.text = (MaxValue).ToString();
			return successChar;
		}
		return nextChar;		
	}
	#endregion
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public int MaxValue
	{
		get
		{
			return _maxVal;
		}
		set{
			_maxVal = value;
			if(MinStep > 0){
				// Integer division floors the cap to a step multiple, so 1250 with MinStep 100
				// becomes 1200.
				_maxVal = _maxVal/MinStep * MinStep;
			}
			if(DefaltValue > 0 && DefaltValue > _maxVal){
				DefaltValue = _maxVal;
			}
		}
	}
	
	public int MinStep{get;set;}
	
	/// <summary>
	/// Default
	/// </summary>
	public int DefaltValue
	{
		get{
			return _defaultVal;
		}
		set{
			_defaultVal = value;
			// Check
			if(MaxValue > 0 && MaxValue < _defaultVal){
				_defaultVal = MaxValue;
			}
			InputAmount.defaultText = _defaultVal.ToString();
			InputAmount.text = _defaultVal.ToString();
		}
	}
	
	/// <summary>
	/// Returns 0 for empty text, the parsed number when every character is numeric, and -1
	/// otherwise.
	/// </summary>
	public int CurrentValue
	{
		get
		{
			string txt = InputAmount.text;
			if(string.IsNullOrEmpty(txt)){
				return 0;
			}
			if(IsIntNumeric(txt)){
				return int.Parse(txt);
			}
			return -1;
		}
	}
	
	#region message handler
	
	private void OnAmountAddBtnClick()
	{
		var currentVal = CurrentValue;
		if(currentVal <= 0){
			currentVal = DefaltValue;
		}
		
		// For example, with an empty field, default 100, MinStep 100, cap 500 and Gold 150, the
		// sum is 200 and stays 200 after the cap and step floor; the balance then cuts it to 150,
		// and the second floor gives 100.
		var newVal = (float)(currentVal + MinStep);
		if(MaxValue <= 0){
			MessageBox.PopupMessage("可捐赠额度已满");
			return;
		}
		newVal = Mathf.Min(newVal, (float)MaxValue);
		// Gold or coin not enough
		newVal = Mathf.FloorToInt(newVal/MinStep) * MinStep;
		var moneyEnough = true;
		if(Type == DonateInputType.Coin){
			if(newVal > GlobalData.Player.CoinAll){
				moneyEnough = false;
				MessageBox.PopupMessage("钻石不足");
			}
			newVal = Mathf.Min(GlobalData.Player.CoinAll, newVal);
		}else if(Type == DonateInputType.Gold){
			if(newVal > GlobalData.Player.Gold){
				moneyEnough = false;
				MessageBox.PopupMessage("金币不足");
			}
			newVal = Mathf.Min(GlobalData.Player.Gold, newVal);
		}
		// Floored again because capping by the balance can leave a value that is not a multiple of
		// MinStep.
		newVal = Mathf.FloorToInt(newVal/MinStep) * MinStep;
		if(moneyEnough && CurrentValue == newVal){
			MessageBox.PopupMessage("当前为最大值");
		}
		InputAmount.text = newVal.ToString();
	}
	
	private void OnMaxAmountBtnClick()
	{
		// Unlike the add button, this handler does not round the balance-capped value to MinStep.
		var newVal = (float)MaxValue;
		if(newVal <= 0){
			MessageBox.PopupMessage("可捐赠额度已满");
			return;
		}
		var moneyEnough = true;
		if(Type == DonateInputType.Coin){
			if(newVal > GlobalData.Player.CoinAll){
				moneyEnough = false;
				MessageBox.PopupMessage("钻石不足");
			}
			newVal = Mathf.Min((float)GlobalData.Player.CoinAll, newVal);
		}else if(Type == DonateInputType.Gold){
			if(newVal > GlobalData.Player.Gold){
				moneyEnough = false;
				MessageBox.PopupMessage("金币不足");
			}
			newVal = Mathf.Min((float)GlobalData.Player.Gold, newVal);
		}
		if(!moneyEnough && CurrentValue == MaxValue){
			MessageBox.PopupMessage("当前为最大值");
		}
		InputAmount.text = newVal.ToString();
	}
	
	#endregion
	
	#region private
	private bool IsIntNumeric(string txt)
	{
		if(string.IsNullOrEmpty(txt)){
			return false;
		}
		foreach(var c in txt){
			if(!char.IsNumber(c)){
				return false;
			}
		}
		return true;
	}
	#endregion
}
