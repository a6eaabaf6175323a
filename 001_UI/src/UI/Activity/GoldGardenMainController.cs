/*
 * Runs a daily dice activity in which the player throws six dice for one of several reward slots,
 * may re-roll the non-gold dice, and then claims the reward. Awake reads the quotas and the reward
 * tier from config and the server and records each die's rest pose. A throw or re-roll starts the
 * dice animation before the server replies. The reply sets `_rewardIdx` and the dice faces, and
 * then every die is told to stop. When all dice report finished, the winning slot is highlighted.
 * `_rewardIdx` is the shared state that decides which buttons show, and Claim resets it to -1.
 */
using Common.Linq;
using Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UI.Payment;
using UnityEngine;
namespace UI.Activity
{
    public class GoldGardenMainController : MonoBehaviour
    {
        /// <summary>
        /// Hidden while a result waits to be claimed, and disabled when `_currQuota` reaches zero.
        /// </summary>
        public UIButton ThrowDicesButton;
        public UIButton ClaimButton;
        public UIButton ChangeFateButton;
        /// <summary>
        /// Reward slots in display order; slot i is highlighted when `_rewardIdx` equals i + 1.
        /// </summary>
        public GoldGardenRewardController[] GiftCompArr;
        public Dice[] DiceArr;
        public GameObject Dice3DGo;
        public UILabel FreeQuotaLabel;
        public UILabel TopInfoLabel;
        public UILabel RemainThrowLabel;
        public UILabel PayLabel;
        public GameObject PayGo;
        public GameObject FreeGo;
        /// <summary>
        /// Parsed activity config; loaded once in LoadQuota and read again by LoadRewardsList.
        /// </summary>
        private IDictionary _config;
        //活动配置总次数，加载数据后赋值改变
        private int _totalQuota;
        //免费改运总次数
        private int _totalFreeChangeQuota;
        //当前玩家可投掷剩余次数
        private int _currQuota;
        //玩家可免费改运剩余次数
        private int _freeChangeQuota;
        /// <summary>
        /// Coin cost of a paid re-roll, used once the free re-rolls run out.
        /// </summary>
        private int _changePrice;
        /// <summary>
        /// Minimum player level needed to throw, checked in ThrowDice.
        /// </summary>
        private int _openLvl;
        /// <summary>
        /// Slot the cycling highlight in ShowGiftSelected is on; it wraps to 0 after 7.
        /// </summary>
        private int _selectedIdx;
        /// <summary>
        /// Steps taken by the cycling highlight; it may stop only after more than 24 steps.
        /// </summary>
        private int _totalCount;
        void Start()
        {

        }
        void Update()
        {
            //shake to change fate
            Vector3 v3 = Input.acceleration;
            // Any axis above 1.5 g counts as a shake. The enabled check and `_changingFate` keep a
            // shake that lasts several frames from sending more than one re-roll, or from opening
            // a second confirm dialog.
            if ((v3.x > 1.5f || v3.y > 1.5f || v3.z > 1.5f) && ChangeFateButton.isEnabled && !_changingFate)
            {
                //主动改运操作，非自动
                ChangeFate();
            }


        }
        void Awake()
        {
            // LoadQuota must run before LoadRewardsList, because it fills `_config`, which
            // LoadRewardsList reads.
            LoadQuota();
            LoadRewardsList();
            InitDiceListener();
            ResetGiftStatus();
            UpdateUI();

            // The rest poses are taken after setup so that ResetDicesPos can put the dice back
            // after a claim. DiceLocalPosArr and DiceLocalRotArr hold six entries, so this assumes
            // at most six dice.
            for (int i = 0; i < DiceArr.Length; i++)
            {
                DiceLocalPosArr[i] = DiceArr[i].transform.localPosition;
                DiceLocalRotArr[i] = DiceArr[i].transform.localEulerAngles;
            }
        }
        void ResetGiftStatus()
        {
            foreach (var item in GiftCompArr)
            {
                item.BgSelected.SetActive(false);
                // Stops any running pulse tween and puts the slot back at normal scale, so a slot
                // highlighted earlier doesn't stay enlarged.
                TweenScale ts = item.GetComponent<TweenScale>();
                ts.enabled = false;
                ts.Reset();
                item.transform.localScale = Vector3.one;
            }
        }
        void ResetDicesPos()
        {
            for (int i = 0; i < DiceArr.Length; i++)
            {
                DiceArr[i].transform.localPosition = DiceLocalPosArr[i];
                DiceArr[i].transform.localEulerAngles = DiceLocalRotArr[i];
            }
        }
        void InitDiceListener()
        {
            foreach (var item in DiceArr)
            {
                // Every die calls back here when it settles, so OnDiceStoped runs once per die and
                // only the last one to finish passes the all-stopped check.
                item.onFinshed = new Dice.OnFinish(OnDiceStoped);
            }
        }
        void OnDiceStoped()
        {
            bool isAllStop = true;
            foreach (var item in DiceArr)
            {
                if (!item.IsFinish)
                {
                    isAllStop = false;
                    break;
                }
            }
            if (isAllStop)
            {
                ShowRewardsAnimation();
            }
        }
        private void LoadQuota()
        {
            // The server reply overwrites the player's remaining throws and free re-rolls and
            // refreshes the labels. Until it arrives, those counts stay at their defaults.
            Common.RemoteClient.Instance.LoadGoldParadise((result) =>
            {
                if (result.IsSuccess)
                {
                    IDictionary dict = result.Data as IDictionary;
                    _currQuota = (dict).GetValue<int>("quota");
                    _freeChangeQuota = (dict).GetValue<int>("freeChangeQuota");
                    GameLog.Log("_currQuota: " + _currQuota);
                    GameLog.Log("_freeChangeQuota: " + _freeChangeQuota);
                    UpdateUI();
                }
            });

            // Config values that are missing leave their fields at zero. For example, with no
            // "openLvl" key the level gate in ThrowDice never blocks.
            if (_config == null)
                _config = ConfigUtil.GetConfig<IDictionary>("main/goldParadiseActivity");
            if (_config.Contains("dailyQuota"))
                _totalQuota = (_config).GetValue<int>("dailyQuota");
            if (_config.Contains("freeChangeQuota"))
                _totalFreeChangeQuota = (_config).GetValue<int>("freeChangeQuota");
            if (_config.Contains("changePrice"))
                _changePrice = (_config).GetValue<int>("changePrice");
            if (_config.Contains("openLvl"))
                _openLvl = (_config).GetValue<int>("openLvl");

        }
        private void LoadRewardsList()
        {
            // "rewards" maps a minimum player level, stored as a string key, to a list of
            // single-entry dictionaries of item key to amount.
            IDictionary list = _config.GetValue<IDictionary>("rewards");
            if (list == null) return;
            ICollection keys = list.Keys;
            ArrayList keysArr = new ArrayList();
            foreach (object item in keys)
            {
                keysArr.Add(Convert.ToInt32(item));
            }
            // The keys are sorted ascending and walked from the top down, so the highest tier the
            // player has reached is used. With keys 1, 20 and 40 and a player at level 25, tier 20
            // fills the slots and the loop breaks. A player below every key gets no slots filled.
            keysArr.Sort();
            for (int i = keysArr.Count - 1; i >= 0; i--)
            {
                GameLog.Log("key; " + keysArr[i]);
                int rwdLvl = Convert.ToInt32(keysArr[i]);
                if (GlobalData.Player.Level >= rwdLvl)
                {
                    IList rwdArr = list.GetValue<IList>(Convert.ToString(rwdLvl));
                    int index = 0;
                    // Entries fill GiftCompArr from index 0 in list order, so the tier's list must
                    // not hold more entries than there are slots.
                    foreach (IDictionary dict in rwdArr)
                    {
                        string itemKey = string.Empty;
                        int itemNum = 0;
                        // Each reward dictionary is expected to hold one pair; if it holds more,
                        // the last pair enumerated wins.
                        foreach (DictionaryEntry item in dict)
                        {
                            itemKey = Convert.ToString(item.Key);
                            itemNum = Convert.ToInt32(item.Value);
                        }
                        //奖励列表
                        GoldGardenRewardController control = GiftCompArr[index];
                        control.SetItemInfo(itemKey, itemNum);
                        index++;
                    }

                    break;
                }
            }
        }
        private void UpdateUI()
        {
            TopInfoLabel.text = string.Format("每天可投掷{0}次\n免费改运{1}次", _totalQuota, _totalFreeChangeQuota);
            RemainThrowLabel.text = string.Format("{0}/{1}次", _currQuota, _totalQuota);
            PayLabel.text = Convert.ToString(_changePrice);
            FreeQuotaLabel.text = string.Format("{0}/{1}次", _freeChangeQuota, _totalFreeChangeQuota);
            if (_freeChangeQuota <= 0)
            {
                FreeGo.SetActive(false);
                PayGo.SetActive(true);
            }
            else
            {
                FreeGo.SetActive(true);
                PayGo.SetActive(false);
            }
            // A positive `_rewardIdx` means a reward is waiting, so Claim replaces Throw. The
            // values 0 (no reward) and -1 (nothing thrown) both show Throw.
            ClaimButton.gameObject.SetActive(_rewardIdx > 0);
            if (_rewardIdx > 0)
            {
                ClaimButton.gameObject.SetActive(true);
                ThrowDicesButton.gameObject.SetActive(false);
            }
            else
            {
                ClaimButton.gameObject.SetActive(false);
                ThrowDicesButton.gameObject.SetActive(true);
            }
            if (_currQuota <= 0)
            {
                ThrowDicesButton.isEnabled = false;
            }
            else
            {
                ThrowDicesButton.isEnabled = true;
            }

            // Re-rolling is allowed after a throw that scored 0 to 5. A result of 6 to 8, or no
            // pending throw at all (-1), disables it.
            ChangeFateButton.isEnabled = (_rewardIdx >= 0 && _rewardIdx < 6);
        }
        public void ThrowDice()
        {
            DataTracking.SendBtnClickEvent("金币乐园_投掷_点击", TrackingModule.秘境);
            if (_openLvl > GlobalData.Player.Level)
            {
                MessageBox.PopupMessage(string.Format("金币乐园{0}开启，努力升级吧", _openLvl));
                return;
            }
            if (_currQuota <= 0)
            {
                MessageBox.PopupMessage("今天投掷次数已使用完毕");
                return;
            }
            // The dice start spinning before the server answers. They are stopped after the
            // result has set their faces, or at once on failure.
            RollDice();
            Common.RemoteClient.Instance.ThrowDiceForGoldParadise((result) =>
            {
                if (result.IsSuccess)
                {
                    IDictionary dict = result.Data as IDictionary;
                    // "rewardId" is the slot result (0 means nothing), and the quotas come back
                    // already updated by the server.
                    _rewardIdx = (dict).GetValue<int>("rewardId");
                    _currQuota = (dict).GetValue<int>("quota");
                    _freeChangeQuota = (dict).GetValue<int>("freeChangeQuota");
                    UpdateUI();
                    // The faces are chosen before the dice are stopped, so they settle on a face
                    // pattern that matches the server's result.
                    _prepareDicesResult(_rewardIdx);
                }

                foreach (var item in DiceArr)
                {
                    item.IsStop = true;
                }
            });
        }
        public void Claim()
        {
            // The -1 argument shows the waiting overlay until RemoveAll in the reply.
            Waiting.Display(-1);
            Common.RemoteClient.Instance.FetchRewardForGoldParadise((result) =>
            {
                Waiting.RemoveAll();
                if (result.IsSuccess)
                {
                    IDictionary dict = result.Data as IDictionary;
                    if (dict != null && dict.Contains("rewardItems") && dict["rewardItems"] != null)
                    {
                        // The 3D dice are hidden while the reward dialog is open and shown again
                        // when it closes.
                        Dice3DGo.SetActive(false);
                        MessageBox.PopupRewardDialogFromIDict(dict, (type) =>
                        {
                            Dice3DGo.SetActive(true);
                        });

                    }
                    //领取成功之后清除状态
                    _rewardIdx = -1;
                    // UpdateUI runs after `_rewardIdx` is reset, so the Throw button returns and
                    // Change Fate is disabled. The slot highlight and the dice poses are cleared
                    // next.
                    UpdateUI();
                    ResetGiftStatus();
                    ResetDicesPos();
                }
            });
        }
        void ShakeCheck()
        {
            Vector3 v3 = Input.acceleration;
            if (v3.x > 1.5f || v3.y > 1.5f || v3.z > 1.5f)
            {
                ChangeFate();
            }

        }
        public void ChangeFate()
        {
            // Without free re-rolls, a re-roll costs `_changePrice` coins, checked against
            // CoinAll, and the player must confirm it first. The tracking event below is sent only
            // on the free path, because the paid path returns early.
            if (_freeChangeQuota <= 0)
            {
                if (_changePrice > GlobalData.Player.CoinAll)
                {
                    MessageBox.PopupMessage("钻石不足，请充值");
                    return;
                }
                Dice3DGo.SetActive(false);
                // Set while the confirm dialog is open so that Update's shake check doesn't open
                // another dialog.
                _changingFate = true;
                MessageBox.PopupConfirmableMessage(string.Format("确认花费{0}个钻石改运吗?", _changePrice), (buttonType) =>
                {
                    Dice3DGo.SetActive(true);
                    _changingFate = false;
                    if (buttonType == MessageBox.ButtonType.Confirm)
                    {
                        DoChangeFate();
                    }
                });
                return;
            }
            DoChangeFate();
            DataTracking.SendBtnClickEvent("金币乐园_改运_点击", TrackingModule.秘境);
        }
        void DoChangeFate()
        {
            _changingFate = true;
            // Only the dice not already showing gold are animated, which matches
            // `_prepareDicesResult`, where a score of n puts gold on the first n dice.
            ChangeLuck();
            Common.RemoteClient.Instance.ChangeLuck((result) =>
            {
                // Cleared before the result is applied, so shaking is allowed again once the
                // server replies, whether it succeeded or failed.
                _changingFate = false;
                if (result.IsSuccess)
                {
                    IDictionary dict = result.Data as IDictionary;
                    _rewardIdx = (dict).GetValue<int>("rewardId");
                    _currQuota = (dict).GetValue<int>("quota");
                    _freeChangeQuota = (dict).GetValue<int>("freeChangeQuota");
                    UpdateUI();
                    _prepareDicesResult(_rewardIdx);
                }

                foreach (var item in DiceArr)
                {
                    item.IsStop = true;
                }
            });
        }

        void ShowRewardsAnimation()
        {
            for (int i = 0; i < GiftCompArr.Length; i++)
            {
                GoldGardenRewardController control = GiftCompArr[i];
                TweenScale ts = control.GetComponent<TweenScale>();
                // `_rewardIdx` runs from 1 upward for slots 0 upward; a result of 0 or -1 matches
                // no slot, so every slot is reset.
                if (i == _rewardIdx - 1)
                {
                    control.BgSelected.SetActive(true);
                    ts.enabled = true;
                }
                else
                {
                    control.BgSelected.SetActive(false);
                    ts.enabled = false;
                    ts.Reset();
                    control.transform.localScale = Vector3.one;
                }
            }
            return;
        }
        /// <summary>
        /// 循环显示选中状态，作废
        /// </summary>
        void ShowGiftSelected()
        {
            if (_rewardIdx <= 0)
            {
                foreach (var item in GiftCompArr)
                {
                    item.BgSelected.SetActive(false);
                }
                return;
            }
            else
            {
                // Each tick shortens the repeat period by 0.02 s while it stays above 0.2 s, and
                // reschedules itself so the highlight speeds up: 0.3, 0.28, 0.26, and so on.
                if (_invokePeriod > 0.2)
                {
                    _invokePeriod -= 0.02f;
                    CancelInvoke("ShowGiftSelected");
                    InvokeRepeating("ShowGiftSelected", 0, _invokePeriod);
                }
                if (_selectedIdx > 7)
                {
                    _selectedIdx = 0;
                }
                for (int i = 0; i < GiftCompArr.Length; i++)
                {
                    if (i == _selectedIdx)
                    {
                        GiftCompArr[i].BgSelected.SetActive(true);
                    }
                    else
                    {
                        GiftCompArr[i].BgSelected.SetActive(false);
                    }
                }
                // The highlight may stop only after more than 24 steps, and then only when it
                // lands on the reward slot, so it always finishes on the result.
                if (_totalCount > 24 && _selectedIdx == _rewardIdx - 1)
                {
                    CancelInvoke("ShowGiftSelected");
                    _totalCount = 0;
                    return;
                }
                _totalCount++;
                _selectedIdx++;
            }

        }

        void _prepareDicesResult(int rwdIdx)
        {
            System.Random random = new System.Random(1000);
            //随机值判断
            if (rwdIdx == 0)
            {
                int heartCount = 0;
                int diamondCount = 0;
                for (int i = 0; i < DiceArr.Length; i++)
                {
                    Dice dice = DiceArr[i];
                    dice.Type = GetRandomDiceType(DiceType.金币);
                    if (dice.Type == DiceType.红心 && ++heartCount >= 6)
                    {
                        dice.Type = DiceType.紫剑;
                    }
                    if (dice.Type == DiceType.钻石 && ++diamondCount >= 6)
                    {
                        dice.Type = DiceType.熊爪;
                    }
                }
            }
            // For 1 to 6, the first rwdIdx dice show gold and the rest show random non-gold faces.
            // For example, 3 gives gold on dice 0 to 2 and random faces on dice 3 to 5.
            if (rwdIdx > 0 && rwdIdx <= 6)
            {
                int goldIdx = 0;
                for (int i = 0; i < DiceArr.Length; i++)
                {
                    if (i < rwdIdx)
                    {
                        DiceArr[i].Type = DiceType.金币;
                        goldIdx++;
                    }
                    else
                    {
                        DiceArr[i].Type = GetRandomDiceType(DiceType.金币);
                    }
                }
            }
            // Results 7 and 8 show every die as hearts and as diamonds respectively.
            if (rwdIdx == 7)
            {
                for (int i = 0; i < DiceArr.Length; i++)
                {
                    DiceArr[i].Type = DiceType.红心;
                }
            }
            if (rwdIdx == 8)
            {
                for (int i = 0; i < DiceArr.Length; i++)
                {
                    DiceArr[i].Type = DiceType.钻石;
                }
            }
        }
        DiceType GetRandomDiceType(DiceType excludeIdx)
        {
            DiceType result = DiceType.熊爪;
            System.Random r = new System.Random();
            // The first draw covers 0 to 4. Only while the draw equals the integer value of
            // `excludeIdx` is it redrawn, over 0 to 5. The switch maps each number to a face, and
            // 5 maps to gold.
            int n = r.Next(0, 5);
            while ((int)excludeIdx == n)
            {
                n = r.Next(0, 6);
            }
            switch (n)
            {
                case 3:
                    result = DiceType.熊爪;
                    break;
                case 2:
                    result = DiceType.紫剑;
                    break;
                case 4:
                    result = DiceType.红心;
                    break;
                case 0:
                    result = DiceType.绿剑;
                    break;
                case 5:
                    result = DiceType.金币;
                    break;
                case 1:
                    result = DiceType.钻石;
                    break;
            }

            return result;
        }
        void RollDice()
        {
            ResetGiftStatus();
            foreach (var item in DiceArr)
            {
                Transform selected = item.transform;
                item.StartRotation();
            }
        }
        void ChangeLuck()
        {
            float delay = 0.0f;
            foreach (var item in DiceArr)
            {
                if (item.Type != DiceType.金币)
                {
                    item.ChangeLuck();
                    // Each animated die adds 0.1 to delay, which is a local value and is not used
                    // after the loop.
                    delay += 0.1f;
                }
            }
        }
        public Transform Dice;
        /// <summary>
        /// Rest poses recorded in Awake and restored by ResetDicesPos, with one entry per die in
        /// the same order as DiceArr.
        /// </summary>
        public Vector3[] DiceLocalPosArr = new Vector3[6];
        public Vector3[] DiceLocalRotArr = new Vector3[6];
        System.Random _random = new System.Random(1000);
        private float _invokePeriod = 0.3f;
        /// <summary>
        /// -1 means nothing thrown or the reward already claimed. 0 means a throw with no reward,
        /// and 1 to 8 select a reward slot and a face pattern.
        /// </summary>
        private int _rewardIdx = -1;
        /// <summary>
        /// True while a re-roll request or the paid-confirm dialog is pending; Update reads it to
        /// ignore shakes.
        /// </summary>
        private bool _changingFate;
    }
}
