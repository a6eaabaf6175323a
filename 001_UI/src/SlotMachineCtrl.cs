/*
 * Runs a union slot machine whose 16 reward cells are laid out from config around a square ring,
 * with a selector that circles them. Launch starts the selector coroutine and sends the spin
 * request three seconds later. The coroutine circles at a fixed pace until the reply sets the
 * reward index, then slows down over enough steps to stop on that cell and shows the reward.
 * Static flags shared by the coroutine and the reply callback carry that handoff, and Reset clears
 * them. Score and diamond exchanges buy coins, and the coin count gates the launch button.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using UI;
using UnityEngine;

public class SlotMachineCtrl : MonoBehaviour
{
  /// <summary>
  /// Cells per side of the ring; InitData uses it to pick the direction for each block of four.
  /// </summary>
  private const int SlotStep = 4;
  /// <summary>
  /// The stopping run always covers at least this many cells, so a reward just ahead of the
  /// selector makes it go one more full lap.
  /// </summary>
  private const int MinDiff = 3;
  private const float Offset = 97.5f;
  private const float StopDuration = 0.6f;
  private const float StartDuration = 0.2f;

  public GameObject SlotItemForClone;
  public GameObject SlotContainer;
  public GameObject SlotSelector;

  public UILabel UScoreRemain;
  public UILabel UCoinRemain;
  public UIButton LaunchButton;

  private static int _idx;
  private static bool _isServerReturned;
  private static bool _isMachineRotating;
  private static int _rewardIdx;

  private List<SlotItemCtrl> _slotItems;
  private int _uCoinNum;
  private int _uCoinCosts;

  private string _scoreExMsg;
  private string _coinExMsg;
  private int _scoreExRes;
  private int _coinExRes;

  private IDictionary _responseData;


  private bool LaunchEnabled
  {
    set
    {
      if (value)
      {
        // Enabling still requires coins and no spin in progress, so callers can pass true freely.
        LaunchButton.isEnabled = _uCoinNum > 0 && !_isMachineRotating;
      }
      else
      {
        LaunchButton.isEnabled = false;
      }
    }
  }

  private void Awake()
  {
    ConfigUtil.InitConfig();
    _idx = 0;
    _uCoinNum = 0;
    _slotItems = new List<SlotItemCtrl>();

    InitData();
    Reset();
    UpdateUScoreNum();
    UpdateUCoinNum();
  }

  private void OnDisable()
  {
    RemoteClient.Instance.AutoRefreshUserInfo = true;
    Reset();
    UpdateUCoinNum();
  }

  private void InitData()
  {
    //init config msg
    _uCoinCosts = ConfigUtil.GetConfig<int>("main/oneArmBanditCost");
    _scoreExRes = ConfigUtil.GetConfig<int>("main/exchangeUnionCoin/unionGrade/0");
    _coinExRes = ConfigUtil.GetConfig<int>("main/exchangeUnionCoin/coin/0");
    int scoreExTarget = ConfigUtil.GetConfig<int>("main/exchangeUnionCoin/unionGrade/1");
    int coinExTarget = ConfigUtil.GetConfig<int>("main/exchangeUnionCoin/coin/1");
    _scoreExMsg = string.Format("确定用{0}个积分兑换{1}个硬币?", _scoreExRes, scoreExTarget);
    _coinExMsg = string.Format("确定用{0}个钻石兑换{1}个硬币?", _coinExRes, coinExTarget);

    //init layout msg
    var layout = ConfigUtil.GetConfig<List<object>>("main/unionOneArmBandit");
    var top = new Vector2(-195, 195);
    var offsetPos = Vector2.zero;

    // Starting from (-195,195), each cell is placed 97.5 from the previous one. Cells 0-3 move
    // right to x 195, cells 4-7 move down to y -195, cells 8-11 move left to x -195, and cells
    // 12-15 move up, with cell 15 landing back on the start point. This gives a clockwise ring
    // with five positions per side. Config entry i gives cell i its id and count, so the layout
    // list needs at least 16 entries.
    for (int i = 0; i < 16; i++)
    {
      int blockNum = i / SlotStep;
      switch (blockNum)
      {
        case 0:
          offsetPos = new Vector2(Offset, 0);
          break;
        case 1:
          offsetPos = new Vector2(0, -Offset);
          break;
        case 2:
          offsetPos = new Vector2(-Offset, 0);
          break;
        case 3:
          offsetPos = new Vector2(0, Offset);
          break;
      }

      var newPos = (Vector3) (top + offsetPos);
      var itemMap = layout[i] as IDictionary;

      //clone objs to its parent, with config values
      var clone = Instantiate(SlotItemForClone) as GameObject;
      GlobalUtils.AddGameObjectChild(clone, SlotContainer, newPos);
      var slots = clone.GetComponent<SlotItemCtrl>();

      slots.ItemId = itemMap.GetValue<string>("id");
      slots.ItemNum = itemMap.GetValue<int>("num");
      _slotItems.Add(slots);

      top = newPos;
    }
  }

  private void UpdateUScoreNum()
  {
    UpdateUScoreNum(GlobalData.Player.UnionGrade);
  }

  private void UpdateUScoreNum(int num)
  {
    UScoreRemain.text = string.Format("现有公会积分: {0}", num);
  }

  private void UpdateUCoinNum()
  {
    DataObj.BackpackItemObj unionCoin;
    // The coin count is the Num of the backpack entry under that key, or 0 when the entry is
    // absent; re-enabling launch then rechecks it.
    _uCoinNum = GlobalData.Player.BackpackItem.TryGetValue("31013", out unionCoin) ? unionCoin.Num : 0;
    UCoinRemain.text = string.Format("现有公会硬币: {0}", _uCoinNum);
    LaunchEnabled = true;
  }

  private void Reset()
  {
    _isMachineRotating = false;
    _isServerReturned = false;
    _rewardIdx = -1;
    _responseData = null;
  }

  private IEnumerator StartSelector()
  {
    _isMachineRotating = true;
    // Free-running phase: the selector moves one cell every StartDuration until the server reply
    // arrives, and _idx wraps from the last cell back to 0.
    while (!_isServerReturned)
    {
      var slotItem = _slotItems[_idx];
      var slopPos = slotItem.gameObject.transform.localPosition;
      SlotSelector.transform.localPosition = new Vector3(slopPos.x, slopPos.y, -5);

      yield return new WaitForSeconds(SlotMachineCtrl.StartDuration);

      if (_idx == _slotItems.Count - 1)
        _idx = 0;
      else
        _idx++;
    }
    // After the loop above, _idx is the next cell to show. With 16 cells and _idx at 10, reward 15
    // gives diff 5 and 5 steps, reward 11 gives diff 1, which is under MinDiff, so 17 steps, and
    // reward 7 gives diff -3 and 13 steps. Diff 0 also takes 16 steps, so steps is never zero and
    // the division below is defined.
    var diff = _rewardIdx - _idx;
    var overlap = (diff >= 0) && (diff < SlotMachineCtrl.MinDiff);
    var steps = (overlap || diff < 0) ? (diff + _slotItems.Count) : diff;
    var increment =  (SlotMachineCtrl.StopDuration - SlotMachineCtrl.StartDuration) / steps;
    int currStep;
    // Runs steps+1 times, showing cells _idx through _idx+steps (wrapping at the cell count), so
    // the last cell shown is the reward. The wait grows linearly from StartDuration at i 0 to
    // StopDuration at i equal to steps.
    for (int i = 0; i <= steps; i++)
    {
      var slotItem = _slotItems[_idx];
      var slopPos = slotItem.gameObject.transform.localPosition;
      SlotSelector.transform.localPosition = new Vector3(slopPos.x, slopPos.y, -5);
      var duation = SlotMachineCtrl.StartDuration + (currStep = i) * increment;
      yield return new WaitForSeconds(duation);
      if (_idx == _slotItems.Count - 1)
        _idx = 0;
      else
        _idx++;
    }

    // The selector rests on the reward cell for one second before the reward is collected.
    _isMachineRotating = false;
    yield return new WaitForSeconds(1.0f);
    CollectReward();
    
  }

  private void OnScoreExhangeClicked()
  {
      DataTracking.SendBtnClickEvent("老虎机积分兑换点击", TrackingModule.公会);
    if (GlobalData.Player.UnionGrade < _scoreExRes)
    {
      MessageBox.PopupMessage("积分不足, 无法完成兑换.");
    }
    else
    {
      MessageBox.PopupConfirmableMessage(_scoreExMsg, (button) =>
      {
        if (button == MessageBox.ButtonType.Confirm)
        {
          Waiting.Display();
          RemoteClient.Instance.ExchangeUnionCoin("unionGrade", (result) =>
          {
            Waiting.RemoveAll();
            if (result.IsSuccess)
            {
              MessageBox.PopupMessage("兑换成功!");
              // The score label uses the remaining score returned in the reply.
              UpdateUScoreNum(((IDictionary)result.Data).GetValue<int>("unionGrade"));
              UpdateUCoinNum();
            }
          });
        }
      });
    }
  }


  private void OnCoinExchangeClicked()
  {
      DataTracking.SendBtnClickEvent("老虎机钻石兑换点击", TrackingModule.公会);
    if (GlobalData.Player.CoinAll < _coinExRes)
    {
      MessageBox.PopupMessage("钻石不足, 无法完成兑换.");
    }
    else
    {
      MessageBox.PopupConfirmableMessage(_coinExMsg, (button) =>
      {
        if (button == MessageBox.ButtonType.Confirm)
        {
          Waiting.Display();
          RemoteClient.Instance.ExchangeUnionCoin("coin", (result) =>
          {
            Waiting.RemoveAll();
            if (result.IsSuccess)
            {
              MessageBox.PopupMessage("兑换成功!");
              UpdateUCoinNum();
            }
          });
        }
      });
    }
  }

  private void InvokeService()
  {
    // Automatic user info refresh stays off for the whole spin; CollectReward, a failed reply or
    // OnDisable turns it back on.
    RemoteClient.Instance.AutoRefreshUserInfo = false;
    RemoteClient.Instance.StartUnionOneArmBandit((result) =>
    {
      if (result.IsSuccess)
      {
        _responseData = result.Data as IDictionary;
        _rewardIdx = _responseData.GetValue<int>("rewardIndex");
        _isServerReturned = true;
      }
      else
      {
        // On failure the spin is abandoned: the coroutine can be stopped by name because it was
        // started by name, and the shared state is reset.
        StopCoroutine("StartSelector"); 
        Reset();  
        RemoteClient.Instance.AutoRefreshUserInfo = true;      
      }
      // Runs on both paths; during a spin the rotating flag keeps launch disabled even though
      // UpdateUCoinNum sets LaunchEnabled to true.
      UpdateUCoinNum();
    });
  }

  private void CollectReward()
  {
    RemoteClient.Instance.AutoRefreshUserInfo = true;
    // Launch is re-enabled only when the reward dialog closes. Reset runs right away and clears
    // _responseData after the dialog has already received it.
    MessageBox.PopupRewardDialogFromIDict(_responseData, (_) =>
    {
      UpdateUScoreNum();
      LaunchEnabled = true;
    });
    Reset();
  }

  private void OnLaunchClicked()
  {
    LaunchEnabled = false;
    // Shows the expected remaining coins at once; the real count replaces it when the reply
    // arrives.
    UCoinRemain.text = string.Format("现有公会硬币: {0}", _uCoinNum - _uCoinCosts);
    SlotSelector.SetActive(true);
    StartCoroutine("StartSelector");
    // The request is delayed three seconds so the selector spins for at least that long.
    Invoke("InvokeService", 3f);
    DataTracking.SendBtnClickEvent("启动老虎机点击", TrackingModule.公会);
  }


}
