/*
 * Plays out a battle whose outcome is already computed: battle data and results are read from
 * BtlResult and replayed as card animations, HP changes and skill casts. Awake fills the UI, then
 * Start runs a coroutine that waits, spawns a controller per player and enemy, lays the cards out,
 * crashes the player cards into place, and starts either the dialogue-driven episode playback or
 * the normal battle. Each outer round is split into inner rounds of OneRound actions, and each
 * action goes to the next pair where both battlers are alive. A normal battle with pairs still
 * standing ends in a staged blood fight, and every path finishes in EndBattle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Common.Linq;
using DataObj;

namespace Battle
{
    /// <summary>
    /// Every coroutine here is started on this behaviour, so the StopAllCoroutines call in
    /// EndBattle halts playback from any stage, including the method that called it.
    /// </summary>
    public class BattleController : MonoBehaviour
    {
        /// <summary>
        /// Spacing between battle slots, applied along local z, not x.
        /// </summary>
        private const float BattlerOffsetX = 1.25f;
        /// <summary>
        /// Spacing between cards while they sit under CardShow before the crash animation.
        /// </summary>
        private const float CardShowOffsetX = 1.25f;
        /// <summary>
        /// Step used to fan out stacked blood-fight cards; BfAttack also reuses it as the lower
        /// random bound, 0.3.
        /// </summary>
        private const float UnfoldOffsetX = 0.3f;
        /// <summary>
        /// Number of blood-fight attacks; the int loop in BfPlayAttack compares against it, so it
        /// makes three passes (i = 0, 1, 2).
        /// </summary>
        private const float BfAtkRound = 3.0f;

        public BattleUIController BtlUi;

        public GameObject CardShow;

        public GameObject PlayerGroup;
        public GameObject EnemyGroup;

        public GameObject PlayerBf;
        public GameObject EnemyBf;
        public GameObject BfDisplay;
        public GameObject BfVsFont;
        public GameObject BfVsFlame;
        public GameObject BfVsExpl;

        public ParticleSystem PlayerClaw;
        public ParticleSystem EnemyClaw;

        /// <summary>
        /// Left holds player controllers and Right holds enemy controllers, in BtlData order;
        /// either side of an indexed pair may be null, which the null checks below handle.
        /// </summary>
        private PairList<BattlerController, BattlerController> _lPairList;

        #region Private Methods

        private void Awake()
        {
            // Instance takes the last awakened controller, so other scripts reach whichever battle
            // is current.
            Instance = this;
            _lPairList = new PairList<BattlerController, BattlerController>();

            QueueAnimator.Init();

            InitUi();
        }

        private void Start()
        {
            StartCoroutine(StartProc());
        }

        /// <summary>
        /// Runs from Awake, so BtlSettings and BtlResult must already hold values when this
        /// component wakes.
        /// </summary>
        private void InitUi()
        {
            // 初始化UI，剧情模式
            if (BtlSettings.Type == PlayType.Episode)
            {
                BtlUi.AcceleratorVisible = false;
                BtlUi.BattleInfoVisible = false;
                BtlUi.SkipText.text = "跳过剧情";
                return;
            }

            // Past this point only non-episode battles continue, and they show names, fighting
            // powers and who strikes first.
            BtlUi.EnableSkip = BtlSettings.IsSkippable;

            var pFight = BtlResult.BtlData.FightingPower1;
            var eFight = BtlResult.BtlData.FightingPower2;
            var pName = GlobalData.Player.Name;
            // With no enemy name set, the first enemy's hero name is used, which needs Enemies to
            // have at least one entry.
            var eName = string.IsNullOrEmpty(BtlResult.BtlData.EnemyName) ?
                new HeroObj {HeroId = BtlResult.BtlData.Enemies[0].HeroId}.HeroName : BtlResult.BtlData.EnemyName;

            BtlUi.SetBattlerNames(pName, eName);
            BtlUi.SetFightingPowers(pFight, eFight);
            BtlUi.InitAttacker = BtlResult.FirstAttack ?
                BattleUIController.InitiativeAttacker.Player : BattleUIController.InitiativeAttacker.Enemy;
            BtlUi.enabled = true;
        }

        /// <summary>
        /// Forwards to the UI's HP-bar coroutine, running it on this behaviour so callers can yield
        /// on it and EndBattle can stop it.
        /// </summary>
        public IEnumerator SetTotalHpVar(int hpVar, Battler.BattlerType type)
        {
            yield return StartCoroutine(BtlUi.SetTotalHpVar(hpVar, type));
        }

        /// <summary>
        /// The order matters: battlers must exist before layout, and layout must finish before the
        /// crash animation moves the same objects.
        /// </summary>
        private IEnumerator StartProc()
        {
            yield return new WaitForSeconds(0.5f);

            InitBattlers();
            yield return StartCoroutine(LayoutBattlers());
            yield return StartCoroutine(CrashOntoBoard());

            // The coroutine is started by method name, so renaming StartAnim or StartBattle breaks
            // this line without any compile error.
            StartCoroutine(BtlSettings.Type == PlayType.Episode ? "StartAnim" : "StartBattle");
        }

        /// <summary>
        /// Builds one BattlerController per player and per enemy from the shared Battler prefab and
        /// sums each side's FullHp into the starting HP totals.
        /// </summary>
        private void InitBattlers()
        {
            var pTotalHp = 0;
            var eTotalHp = 0;

            var holder = gameObject.GetComponent<ObjectHolder>();
            // Damage and BattlerExpl prefabs come from the same ObjectHolder on this object and
            // are handed to every battler.
            var prefabGObj = holder.GetByName("Battler");

            foreach (var player in BtlResult.BtlData.Players)
            {
                var playerGObj = Instantiate(prefabGObj) as GameObject;
                var playerCtrl = playerGObj.GetComponent<BattlerController>();

                playerCtrl.PDamage = holder.GetByName("Damage");
                playerCtrl.PBattlerExpl = holder.GetByName("BattlerExpl");

                playerCtrl.CorrBattler = player;
                // Player cards hide their status and stay inactive until LayoutBattlers shows
                // them; enemy controllers are left active with their status visible.
                playerCtrl.Status.SetActive(false);

                var meshRender = playerCtrl.GetComponentInChildren<MeshRenderer>();
                // The card face comes from textures BattleLoader has already loaded, keyed by
                // HeroId.
                meshRender.material.mainTexture = BattleLoader.Instance.LoadedCardTex[player.HeroId];
                playerCtrl.gameObject.SetActive(false);

                pTotalHp += player.FullHp;
                _lPairList.AddLeft(playerCtrl);
            }

            foreach (var enemy in BtlResult.BtlData.Enemies)
            {
                var enemyGObj = Instantiate(prefabGObj) as GameObject;
                var enemyCtrl = enemyGObj.GetComponent<BattlerController>();

                enemyCtrl.PDamage = holder.GetByName("Damage");
                enemyCtrl.PBattlerExpl = holder.GetByName("BattlerExpl");

                enemyCtrl.CorrBattler = enemy;

                var meshRender = enemyCtrl.GetComponentInChildren<MeshRenderer>();
                meshRender.material.mainTexture = BattleLoader.Instance.LoadedCardTex[enemy.HeroId];

                eTotalHp += enemy.FullHp;
                _lPairList.AddRight(enemyCtrl);
            }

            BtlUi.SetInitTotalHps(pTotalHp, eTotalHp);
        }

        /// <summary>
        /// Either branch yields -(count-1)*offset/2, the local z of the first slot that centers
        /// count slots on zero; for count 3 and offset 1.25 this gives -1.25, so the slots sit at
        /// -1.25, 0 and 1.25.
        /// </summary>
        private float CalcCenter(int count, float offset)
        {
            var z = 0.0f;
            if (count % 2 == 1)
            {
                z = (((count - 1) / 2.0f) * offset);
            }
            else
            {
                z = ((count - 1) * offset / 2.0f);
            }
            return -z;
        }

        /// <summary>
        /// Shows the player cards under CardShow and slides them to a centered row, then places
        /// enemies straight into their EnemyGroup slots without animation.
        /// </summary>
        private IEnumerator LayoutBattlers()
        {
            var playerCount = _lPairList.Left.Count;
            // The player row is centered on the number of players, while enemies center on the
            // pair count, so both rows can differ in width here.
            var playerInitX = CalcCenter(playerCount, BattlerOffsetX);

            for (var i = 0; i < playerCount; i++)
            {
                var player = _lPairList[i].Left;
                var obj = player.gameObject;

                // The card is parented to CardShow with a zeroed rotation and then tweened;
                // AnimatedMove returns at once, so all cards move together.
                GlobalUtils.AddGameObjectChild(obj, CardShow, false);
                obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                obj.SetActive(true);

                var to = new Vector3(0, 0, playerInitX + CardShowOffsetX * i);
                AnimatedMove(obj, to);
            }

            var maxCount = _lPairList.Count;
            var enemyInitX = CalcCenter(maxCount, BattlerOffsetX);

            for (var i = 0; i < maxCount; i++)
            {
                var enemy = _lPairList[i].Right;
                // Pairs beyond the enemy list have no Right battler and get no slot.
                if (enemy == null) continue;
                var obj = enemy.gameObject;

                // Enemy slot i sits at enemyInitX + 1.25*i, the same slot CrashOntoBoard gives
                // player i, so the two face each other.
                GlobalUtils.AddGameObjectChild(obj, EnemyGroup, new Vector3(0, 0, enemyInitX + BattlerOffsetX * i));
                obj.transform.localScale = Vector3.one;
                obj.SetActive(true);
            }

            yield return StartCoroutine(QueueAnimator.Wait());
        }

        /// <summary>
        /// Moves each player card from the CardShow row into its slot in PlayerGroup, one every 0.4
        /// seconds, in line with the enemy at the same index.
        /// </summary>
        private IEnumerator CrashOntoBoard()
        {
            EnemyGroup.SetActive(true);
            var initX = CalcCenter(_lPairList.Count, BattlerOffsetX);

            var i = 0;
            for (; i < _lPairList.Count; i++)
            {
                var player = _lPairList[i].Left;

                if (player == null) continue;
                // Setting transform.parent keeps the world position, so the tween starts from
                // where the card showed and ends at the local slot in PlayerGroup.
                player.gameObject.transform.parent = PlayerGroup.transform;
                var to = new Vector3(0, 0, initX + BattlerOffsetX * i);

                var ht0 = new Hashtable();
                ht0.Add("position", to);
                ht0.Add("islocal", true);
                ht0.Add("easetype", "easeInBack");
                ht0.Add("time", 0.1f);
                // This move tween has no oncompletetarget, so iTween sends its completion message
                // to the moving card, not to this controller.
                ht0.Add("oncomplete", "OnCrashComplete");
                iTween.MoveTo(player.gameObject, ht0);
                var ht1 = new Hashtable();
                ht1.Add("rotation", Vector3.zero);
                ht1.Add("islocal", true);
                ht1.Add("easetype", "easeInBack");
                ht1.Add("time", 0.1f);
                ht1.Add("oncomplete", "OnCrashComplete");
                // The rotation tween calls back OnCrashComplete on this controller with the player
                // as its parameter.
                ht1.Add("oncompletetarget", gameObject);
                ht1.Add("oncompleteparams", player);
                iTween.RotateTo(player.gameObject, ht1);

                yield return new WaitForSeconds(0.4f);
            }

            yield return StartCoroutine(QueueAnimator.Wait());
        }

        /// <summary>
        /// Runs when a card's crash rotation ends: the card's status reappears and the scene
        /// shakes.
        /// </summary>
        private void OnCrashComplete(BattlerController ctrl)
        {
            ctrl.Status.SetActive(true);
            BattleViewController.Instance.ShakeScene(new Vector3(0.6f, 0.6f, 0.6f), 0.2f);
        }

        /// <summary>
        /// Starts a local-space iTween move and returns at once without waiting; no tween starts
        /// when the object is already at the target.
        /// </summary>
        private void AnimatedMove(GameObject obj, Vector3 to)
        {
            var from = obj.transform.localPosition;
            if (from == to) return;
            var ht = new Hashtable();
            ht.Add("position", to);
            ht.Add("islocal", true);
            ht.Add("duration", 1.2f);
            iTween.MoveTo(obj, ht);
        }

        /// <summary>
        /// Applies one precomputed action: the actor's timed dots tick first, then HP changes and
        /// new-dot flags are written to the battler data, and last the skill is cast on the chosen
        /// targets.
        /// </summary>
        private IEnumerator ProcOneRound(Pair<BattlerController, BattlerController> pair, OneRound round)
        {
            BattlerController attacker;
            BattlerController enemy;

            List<BattlerController> attackers;
            List<BattlerController> enemies;

            // The actor decides which side of the pair attacks, and the attackers and enemies
            // lists hold only the battlers still alive at this moment, in list order.
            if (round.Actor == OneRound.RoundActor.Player)
            {
                attacker = pair.Left;
                enemy = pair.Right;

                attackers = _lPairList.Left.Where(b => b.CorrBattler.IsLive).ToList();
                enemies = _lPairList.Right.Where(b => b.CorrBattler.IsLive).ToList();
            }
            else
            {
                attacker = pair.Right;
                enemy = pair.Left;

                attackers = _lPairList.Right.Where(b => b.CorrBattler.IsLive).ToList();
                enemies = _lPairList.Left.Where(b => b.CorrBattler.IsLive).ToList();
            }

            // Every battler starts the round unaffected by critical and flagged for new dots;
            // NewDots below can then clear the flag for specific targets.
            foreach (Pair<BattlerController, BattlerController> p in _lPairList)
            {
                if (p.Left != null)
                {
                    p.Left.CorrBattler.AffectByNewDot = true;
                    p.Left.CorrBattler.AffectByCritical = false;
                }
                if (p.Right != null)
                {
                    p.Right.CorrBattler.AffectByNewDot = true;
                    p.Right.CorrBattler.AffectByCritical = false;
                }
            }

            // The round carries the attacker's dot list, and removing expired dots and refreshing
            // status must happen before its liveness check.
            attacker.CorrBattler.Dots = round.Dots;
            yield return StartCoroutine(attacker.RemoveTimedDot());
            yield return StartCoroutine(attacker.RefreshStatus());

            // A dot can kill the attacker here, in which case the round does nothing more.
            if (!attacker.CorrBattler.IsLive) yield break;

            // A round with SkillId -999 stops after the dot step, with no damage and no skill
            // cast.
            if (round.SkillId == -999)
            {
                yield break;
            }

            // The sign picks the side: a positive value is added to the acting side and any other
            // value to the opposing side; with Damages [-30, 50] and several entries, enemies[0]
            // loses 30 and attackers[1] gains 50.
            if (round.Damages != null)
            {
                var count = round.Damages.Count;
                // With a single entry only the pair's own attacker or enemy changes; with several
                // entries index i maps to position i in the live lists built above.
                if (count < 2)
                {
                    var dmg = round.Damages[0];
                    if (dmg > 0)
                    {
                        attacker.CorrBattler.Hp += dmg;
                    }
                    else
                    {
                        enemy.CorrBattler.Hp += dmg;
                    }
                }
                else
                {
                    for (var i = 0; i < count; i++)
                    {
                        var dmg = round.Damages[i];
                        if (dmg > 0)
                        {
                            attackers[i].CorrBattler.Hp += dmg;
                        }
                        else
                        {
                            enemies[i].CorrBattler.Hp += dmg;
                        }
                    }
                }
            }

            // One entry sets the flag on the paired enemy; several entries map by index onto the
            // live enemies list.
            if (round.NewDots != null)
            {
                var count = round.NewDots.Count;
                if (count < 2)
                {
                    enemy.CorrBattler.AffectByNewDot = round.NewDots[0];
                }
                else
                {
                    for (var i = 0; i < count; i++)
                    {
                        enemies[i].CorrBattler.AffectByNewDot = round.NewDots[i];
                    }
                }
            }

            // HP values are already written to the battler data before the cast starts, and the
            // skill's target type and Single versus group type choose between the acting pair
            // member, the paired enemy, or a whole live list.
            var s = BattleLoader.Instance.LoadedSkills[round.SkillId];
            // 友方
            if (s.TargetType == Skill.SkillTargetType.Allied)
            {
                if (s.Type != Skill.SkillType.Single)
                {
                    foreach (var atker in attackers)
                    {
                        atker.CorrBattler.AffectByCritical = round.IsCritical;
                    }
                    yield return StartCoroutine(attacker.CastSkill(s, attackers));
                }
                else
                {
                    attacker.CorrBattler.AffectByCritical = round.IsCritical;
                    yield return StartCoroutine(attacker.CastSkill(s, attacker));
                }
            }
            // 敌方
            else
            {
                if (s.Type != Skill.SkillType.Single)
                {
                    foreach (var enm in enemies)
                    {
                        enm.CorrBattler.AffectByCritical = round.IsCritical;
                    }
                    yield return StartCoroutine(attacker.CastSkill(s, enemies));
                }
                else
                {
                    enemy.CorrBattler.AffectByCritical = round.IsCritical;
                    yield return StartCoroutine(attacker.CastSkill(s, enemy));
                }
            }
        }

        /// <summary>
        /// Advances the shared enumerator to the next pair where both battlers are alive, wrapping
        /// to the start when it runs out; with three pairs and pair 1 dead, calls starting from
        /// pair 0 yield 0, 2, 0, 2.
        /// </summary>
        private Pair<BattlerController, BattlerController> GetNextLivePair(IEnumerator iEnum)
        {
            for (var a = 0; a < _lPairList.Count; ++a)
            {
                // Reset followed by MoveNext wraps to the first pair, and the loop bound of Count
                // checks each pair at most once per call.
                if (!iEnum.MoveNext())
                {
                    iEnum.Reset();
                    iEnum.MoveNext();
                }

                var p = (Pair<BattlerController, BattlerController>) iEnum.Current;

                if (!p.IsValid || !(p.Left.CorrBattler.IsLive && p.Right.CorrBattler.IsLive))
                    continue;
                return p;
            }

            // When no pair has two live battlers, null goes back to ProcOneRound.
            GameLog.LogError("No Live Pair For Proc");

            return null;
        }

        /// <summary>
        /// Episode playback: each outer round's banner plays and its dialogue loads, and lines
        /// advance before the matching side's actions; it then shows a closing line, waits two
        /// seconds and ends without a skip.
        /// </summary>
        private IEnumerator StartAnim()
        {
            for (var i = 0; i < BtlResult.OutterRounds.Count; ++i)
            {
                yield return StartCoroutine(BtlUi.AnimateRound(i));
                BtlUi.LoadNextDialog();

                var outter = BtlResult.OutterRounds[i];
                foreach (var inner in outter.InnerRounds)
                {
                    // A fresh enumerator per inner round makes its first action start from the
                    // first live pair, and each later action moves on to the next pair.
                    var iEnum = _lPairList.GetEnumerator();
                    foreach (var round in inner.OneRounds)
                    {
                        // 无需考虑i=0(炮兵团)，因为剧情场我方必然是第一攻击方
                        if ((i % 2 == 0 && round.Actor == OneRound.RoundActor.Player) ||
                            (i % 2 != 0 && round.Actor == OneRound.RoundActor.Enemy) )
                            yield return StartCoroutine(BtlUi.DialogueCtrl.NextDialog());
                        // Dead battlers stay in the list during episodes, and GetNextLivePair
                        // skips them.
                        yield return StartCoroutine(ProcOneRound(GetNextLivePair(iEnum), round));
                    }
                }
            }

            // The dialogue loaded after the last round is shown before the battle closes.
            BtlUi.LoadNextDialog();
            yield return StartCoroutine(BtlUi.DialogueCtrl.NextDialog());
            yield return new WaitForSeconds(2.0f);
            EndBattle(false);
        }

        /// <summary>
        /// Normal playback: each outer round's banner is animated and its actions are replayed,
        /// dead battlers are removed and rows re-centered between outer rounds, and the blood fight
        /// follows only when PairCount is above zero.
        /// </summary>
        private IEnumerator StartBattle()
        {
            for (var i = 0; i < BtlResult.OutterRounds.Count; ++i)
            {
                yield return StartCoroutine(BtlUi.AnimateRound(i));

                var outter = BtlResult.OutterRounds[i];
                foreach (var inner in outter.InnerRounds)
                {
                    // Each inner round gets a new enumerator, so its first action starts again
                    // from the first live pair.
                    var iEnum = _lPairList.GetEnumerator();
                    foreach (var round in inner.OneRounds)
                    {
                        yield return StartCoroutine(ProcOneRound(GetNextLivePair(iEnum), round));
                    }
                }

                // Refresh list before next turn
                yield return StartCoroutine(RefreshBatterLayout());
            }

            yield return new WaitForSeconds(1.0f);
            if (_lPairList.PairCount > 0)
            {
                yield return StartCoroutine(ProcBloodFight());
            }
            EndBattle(false);
        }

        /// <summary>
        /// Dropping dead battlers shifts the survivors toward index 0, so they pair up anew: Left
        /// [A, B(dead), C] becomes [A, C] and C now faces Right[1].
        /// </summary>
        private IEnumerator RefreshBatterLayout()
        {
            _lPairList.Left.RemoveAll(p => !p.CorrBattler.IsLive);
            _lPairList.Right.RemoveAll(p => !p.CorrBattler.IsLive);

            // Both sides are re-centered on the new pair count and slide to their slots at the
            // same time.
            var initX = CalcCenter(_lPairList.Count, BattlerOffsetX);
            for (var i = 0; i < _lPairList.Count; i++)
            {
                var left = _lPairList[i].Left;
                if (left != null)
                {
                    var to = new Vector3(0, 0, initX + BattlerOffsetX * i);
                    AnimatedMove(left.gameObject, to);
                }

                var right = _lPairList[i].Right;
                if (right != null)
                {
                    var to = new Vector3(0, 0, initX + BattlerOffsetX * i);
                    AnimatedMove(right.gameObject, to);
                }
            }

            yield return StartCoroutine(QueueAnimator.Wait());
        }

        /// <summary>
        /// Tears down playback and shows the result; the isSkipped flag only travels through to
        /// BattleLoader.End.
        /// </summary>
        public void EndBattle(bool isSkipped)
        {
            // Every running battle coroutine stops here, so a call from the middle of playback
            // cuts it off at once.
            StopAllCoroutines();
            QueueAnimator.Reset();

            // Game speed goes back to normal in case the accelerator sped it up.
            Time.timeScale = 1.0f;
            BtlUi.AcceleratorVisible = false;
            BtlUi.EnableBgAudio = false;
            BtlUi.EnableSkip = false;
            var isWin = BtlResult.Result;

            // Only non-episode battles play the win or lose animation and the result box; episodes
            // fade out straight away.
            if (BtlSettings.Type != PlayType.Episode)
            {
                StartCoroutine(BtlUi.PlayResult(isWin, () =>
                {
                    // Close (Cancel) fades out and exits. Any other button replays the battle instead.
                    BtlUi.ShowBattleResult(BtlResult, button => {
                    if (button == MessageBox.ButtonType.Cancel)
                    {
                        FadeOutExit(isSkipped);
                    }
                    else
                    {
                        BattleLoader.Instance.Replay();
                    }
                    });
                }));
            }
            else
            {
                FadeOutExit(isSkipped);
            }
        }

        /// <summary>
        /// The audio listener is turned off and BattleLoader ends the battle only after the fade
        /// finishes.
        /// </summary>
        private void FadeOutExit(bool isSkipped)
        {
            BtlUi.FadeOutScene(() =>
            {
                BtlUi.EnableAudioListener = false;
                BattleLoader.Instance.End(isSkipped);
            });
        }

        /// <summary>
        /// A staged finish whose steps run in order: cards stack in the blood-fight areas, fan out,
        /// the VS sign flies in, and the attacks play until the losing side explodes.
        /// </summary>
        private IEnumerator ProcBloodFight()
        {
            BfDisplay.SetActive(true);

            yield return StartCoroutine(AssembleLiveBattlers());
            yield return StartCoroutine(UnfoldBloodFighters());
            yield return StartCoroutine(AnimateVsIn());

            yield return StartCoroutine(BfPlayAttack());
        }

        /// <summary>
        /// The losing side follows BtlResult.Result, where true means the player won and the
        /// enemies explode; each card hides and explodes one second after the previous one.
        /// </summary>
        private IEnumerator BfComplete()
        {
            var beated = BtlResult.Result ? _lPairList.Right : _lPairList.Left;

            foreach (var ctrl in beated)
            {
                ctrl.gameObject.SetActive(false);
                ctrl.PlayExplEffect();
                yield return new WaitForSeconds(1.0f);
            }

            yield return new WaitForSeconds(0.5f);
            BfDisplay.SetActive(false);
        }

        /// <summary>
        /// Moves every remaining card onto its side's blood-fight anchor, all at one z and each
        /// 0.02 lower than the one before, with status hidden and rotation zeroed.
        /// </summary>
        private IEnumerator AssembleLiveBattlers()
        {
            var playerRemain = _lPairList.Left.Count;
            // For three players, CalcCenter(3, -0.3) is 0.3, so they stack at z -0.3; three
            // enemies stack at 0.3 by the same math.
            var playerInitZ = -0.6f + CalcCenter(playerRemain, -UnfoldOffsetX);

            var enemyRemain = _lPairList.Right.Count;
            var enemyInitZ = 0.6f + CalcCenter(enemyRemain, UnfoldOffsetX);

            for (var i = 0; i < playerRemain; i++)
            {
                var player = _lPairList.Left[i];
                var offset = new Vector3(0, -0.02f * i, playerInitZ);
                player.Status.SetActive(false);

                player.gameObject.transform.parent = PlayerBf.transform;
                player.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);

                var ht = new Hashtable();
                ht.Add("position", Vector3.zero + offset);
                ht.Add("islocal", true);
                ht.Add("easetype", "easeOutExpo");
                ht.Add("time", 0.5f);
                iTween.MoveTo(player.gameObject, ht);
            }
            for (var i = 0; i < enemyRemain; i++)
            {
                var enemy = _lPairList.Right[i];
                var offset = new Vector3(0, -0.02f * i, enemyInitZ);
                enemy.Status.SetActive(false);

                enemy.gameObject.transform.parent = EnemyBf.transform;
                enemy.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);

                var ht = new Hashtable();
                ht.Add("position", Vector3.zero + offset);
                ht.Add("islocal", true);
                ht.Add("easetype", "easeOutExpo");
                ht.Add("time", 0.5f);
                iTween.MoveTo(enemy.gameObject, ht);
            }

            yield return StartCoroutine(QueueAnimator.Wait());
        }

        /// <summary>
        /// Spreads each stack by a relative move: player i shifts -0.3*i and enemy i shifts +0.3*i,
        /// so three players stacked at -0.3 end at -0.3, -0.6 and -0.9.
        /// </summary>
        private IEnumerator UnfoldBloodFighters()
        {
            for (var i = 0; i < _lPairList.Left.Count; i++)
            {
                var player = _lPairList.Left[i];
                var offset = new Vector3(0, 0, -0.3f*i);

                var ht = new Hashtable();
                ht.Add("amount", offset);
                ht.Add("islocal", true);
                ht.Add("easetype", "easeOutExpo");
                ht.Add("time", 0.5f);
                iTween.MoveAdd(player.gameObject, ht);
            }
            for (var i = 0; i < _lPairList.Right.Count; i++)
            {
                var enemy = _lPairList.Right[i];
                var offset = new Vector3(0, 0, UnfoldOffsetX*i);
                
                var ht = new Hashtable();
                ht.Add("amount", offset);
                ht.Add("islocal", true);
                ht.Add("easetype", "easeOutExpo");
                ht.Add("time", 0.5f);
                iTween.MoveAdd(enemy.gameObject, ht);
            }

            yield return StartCoroutine(QueueAnimator.Wait());
        }

        private IEnumerator AnimateVsIn()
        {
            // The VS sign's position set in the scene is kept as the target, then the sign starts
            // from the anchor's origin.
            var des = BfVsFont.transform.localPosition;
            BfVsFont.transform.localPosition = Vector3.zero;
            BfVsFont.SetActive(true);

            var ht0 = new Hashtable();
            ht0.Add("position", des);
            ht0.Add("islocal", true);
            ht0.Add("easetype", "easeInExpo");
            ht0.Add("time", 1.2f);
            iTween.MoveTo(BfVsFont, ht0);

            // The spin waits 0.6 seconds and lasts 0.6 seconds, so it ends together with the
            // 1.2-second fly-in.
            var rotataion = new Vector3(0, 360, 0);
            var ht1 = new Hashtable();
            ht1.Add("amount", rotataion);
            ht1.Add("islocal", true);
            ht1.Add("easetype", "easeInCubic");
            ht1.Add("delay", 0.6f);
            ht1.Add("time", 0.6f);
            iTween.RotateAdd(BfVsFont, ht1);

            // The explosion, shake and flame show only after QueueAnimator.Wait returns.
            yield return StartCoroutine(QueueAnimator.Wait());
            BfVsExpl.SetActive(true);
            BattleViewController.Instance.ShakeScene(new Vector3(0.5f, 0.5f, 0.5f), 0.2f);
            BfVsFlame.SetActive(true);
        }

        /// <summary>
        /// Three blows: the winner hits at i = 0 and i = 2, and the loser answers at i = 1 with a
        /// partial hit.
        /// </summary>
        private IEnumerator BfPlayAttack()
        {
            yield return new WaitForSeconds(0.5f);

            for (var i = 0; i < BfAtkRound; i++)
            {
                if (i % 2 == 0)
                {
                    var aType = BtlResult.Result ? Battler.BattlerType.Player : Battler.BattlerType.Enemy;
                    yield return StartCoroutine(BfAttack(aType, i));
                }
                else
                {
                    // The loser's blow always passes 0, so it only ever removes part of the
                    // winner's HP.
                    var aType = BtlResult.Result ? Battler.BattlerType.Enemy : Battler.BattlerType.Player;
                    yield return StartCoroutine(BfAttack(aType, 0));
                }
            }

            yield return new WaitForSeconds(0.5f);
            yield return StartCoroutine(BfComplete());
        }

        /// <summary>
        /// Shakes the attacking side's anchor, plays the claw effect over the defender, and lowers
        /// the defender's total HP bar by the computed amount.
        /// </summary>
        private IEnumerator BfAttack(Battler.BattlerType attacker, int round)
        {
            if (attacker == Battler.BattlerType.Player)
            {
                var enemyHp = BtlUi.ThEnemy.CurrHp;

                iTween.PunchPosition(PlayerBf, new Vector3(0.0f, 0.5f, 0.5f), 0.5f);

                // When round is 0 the blow takes a random 30 to 80 percent of current HP,
                // truncated, so 1000 HP with a roll of 0.5 loses 500; any other round takes all
                // remaining HP, which is how the winner's blow at i = 2 empties the loser's bar.
                var hpVar = round == 0 ? (int)(enemyHp * Random.Range(UnfoldOffsetX, 0.8f)) : enemyHp;

                EnemyClaw.Play();
                yield return StartCoroutine(BtlUi.SetTotalHpVar(-hpVar, Battler.BattlerType.Enemy));
            }
            else
            {
                var playerHp = BtlUi.ThPlayer.CurrHp;

                iTween.PunchPosition(EnemyBf, new Vector3(0.0f, 0.5f, 0.5f), 0.5f);

                var hpVar = round == 0 ? (int)(playerHp * Random.Range(UnfoldOffsetX, 0.8f)) : playerHp;

                PlayerClaw.Play();
                yield return StartCoroutine(BtlUi.SetTotalHpVar(-hpVar, Battler.BattlerType.Player));
            }
        }

        #endregion

        #region public props

        /// <summary>
        /// Set in Awake; other scripts reach this controller through it.
        /// </summary>
        public static BattleController Instance { get; private set; }
        /// <summary>
        /// Holds the precomputed battle data and outcome that every playback step reads; InitUi
        /// reads it during Awake.
        /// </summary>
        public BattleResultObj BtlResult { get; set; }
        public BattleSettsings BtlSettings { get; set; }

        #endregion
    }
}
