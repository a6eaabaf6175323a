/*
 * Drives the on-screen card for one battler in a fight: it plays the card's attack and flip
 * animations, launches skill effects at targets, and reacts when an incoming effect's collider
 * hits it. A hit spawns the explosion and may add a status icon. RefreshStatus then compares the
 * HP label with CorrBattler.Hp to tween the bar, show a damage number and update the side total.
 * On death it hides the card and spawns a BattlerExpl. Status icons come from a fixed pool of
 * Buffs sprites that ActivateDot fills and RemoveTimedDot clears, and CorrBattler must be set
 * before Start runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Battle;
using Common;
using Common.Linq;
using DataObj;
using UnityEngine;

namespace Battle {
    /// <summary>
    /// Every sound here goes through the inherited audio property, so an AudioSource must be
    /// present.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class BattlerController : MonoBehaviour {
        public GameObject Card;
        public GameObject Status;
        public TweenHp Th;
        /// <summary>
        /// Speed factor InitCardAnim gives the four lunge and return clips; at 1.5 each plays in
        /// two thirds of its authored length.
        /// </summary>
        const float AnimPlayScale = 1.5f;
        public UIGrid StatusGrid;
        /// <summary>
        /// Pool of status icon slots: an inactive slot is free, and an active one shows the sprite
        /// of a current dot.
        /// </summary>
        public List<UISprite> Buffs;

        public AudioClip CardFlip; //翻转

        public Battler CorrBattler { get; set; }

        /// <summary>
        /// Prefab for the floating number created in PlayDamageEffect.
        /// </summary>
        public GameObject PDamage { get; set; }

        /// <summary>
        /// Prefab for the death explosion created in PlayExplEffect.
        /// </summary>
        public GameObject PBattlerExpl { get; set; }

        private BattleController _bc;

        void Awake() {
            _bc = BattleController.Instance;
            InitCardAnim();
        }

        private void InitCardAnim() {
            Card.animation["PlayerAtk"].speed = AnimPlayScale;
            Card.animation["PlayerBack"].speed = AnimPlayScale;
            Card.animation["EnemyAtk"].speed = AnimPlayScale;
            Card.animation["EnemyBack"].speed = AnimPlayScale;
        }

        void Start() {
            // Without a model there is nothing to show, so the component switches itself off
            // before Th gets a full HP.
            if (CorrBattler == null) {
                GameLog.LogError("NULL OBJECT");
                enabled = false;
                return;
            }
            Th.FullHp = CorrBattler.FullHp;
        }

        /// <summary>
        /// The colliding object is expected to carry a SkillEffect, as set up by PlaySingleEffect.
        /// </summary>
        void OnTriggerEnter(Collider other) {
            iTween.Stop(other.gameObject);
            var effect = other.gameObject.GetComponent<SkillEffect>();
            // Id -1 marks a normal attack; only that plays the CardHit clip.
            if (effect.Skill.Id == -1) {
                Card.animation.Play("CardHit");
            }


            //爆炸
            if (effect.Skill.SpExpl != null) {
                var expl = Instantiate(effect.Skill.SpExpl) as GameObject;
                var se = expl.GetComponent<SkillExpl>();
                // The explosion is placed on this battler, not where the projectile touched.
                se.ExplPosition = gameObject.transform.position;
                se.Begin();

                audio.PlayOneShot(effect.Skill.SaExpl, AudioListener.volume);

                if (effect.Skill.IsMagic || effect.Skill.IsCrashing) {
                    BattleViewController.Instance.ShakeScene();
                }
            }
            //持续效果
            if (effect.Skill.TriggerStatus != Dot.DotType.None && CorrBattler.AffectByNewDot) {
                StartCoroutine(ActivateDot(Dot.NewDot(effect.Skill.TriggerStatus, 0)));
            }

            StartCoroutine(RefreshStatus());
        }

        /// <summary>
        /// Wraps the single target in a list and waits for the list version to finish.
        /// </summary>
        public IEnumerator CastSkill(Skill s, BattlerController target) {
            yield return StartCoroutine(CastSkill(s, new List<BattlerController> { target }));
        }

        /// <summary>
        /// Normal attacks lunge with the Atk clip, and other skills flip the card up first; effects
        /// are then fired and the coroutine waits for queued animations. The status panel is hidden
        /// during the move and shown again afterwards.
        /// </summary>
        public IEnumerator CastSkill(Skill s, List<BattlerController> targets) {
            string animAtk = CorrBattler.Type == Battler.BattlerType.Player ? "PlayerAtk" : "EnemyAtk";
            string animBack = CorrBattler.Type == Battler.BattlerType.Player ? "PlayerBack" : "EnemyBack";
            //针对普通攻击，skill为-1
            if (s.Id == -1) {
                Status.SetActive(false);
                Card.animation.Play(animAtk);
                yield return new WaitForSeconds(0.4f);
            }
                //对卡片使用技能时
            else {
                Status.SetActive(false);
                audio.PlayOneShot(CardFlip, AudioListener.volume); //翻牌音效
                var flip = BattleViewController.Instance.FlipBattlerUp(this, s);
                yield return StartCoroutine(flip);
                Status.SetActive(true);
            }

            //单体技能
            if (s.Type == Skill.SkillType.Single || s.Type == Skill.SkillType.AoeOnEach) {
                foreach (var target in targets) {
                    PlaySingleEffect(s, Target.NewTarget(target));
                }
            }
            //群体技能
            else {
                //正对第一个对象
                var center = new Vector3(targets[0].transform.position.x, targets[0].transform.position.y, 0.0f);

                var t = Target.NewTarget(center, targets[0].CorrBattler.Type);
                PlaySingleEffect(s, t);
            }

            if (s.Id == -1) {
                Card.animation.Play(animBack);
                yield return new WaitForSeconds(0.4f);
                Status.SetActive(true);
            }

            // Waits for the tweens queued by effects and hits before handing control back.
            yield return StartCoroutine(QueueAnimator.Wait());
        }
        /// <summary>
        /// The SkillEffect set here is what OnTriggerEnter reads when the effect arrives.
        /// </summary>
        private void PlaySingleEffect(Skill s, Target target) {
            var effect = Instantiate(s.SpEffect) as GameObject;
            //若目标为对方卡片
            if (target.Type == Battler.BattlerType.Enemy) {
                // Effects aimed at the enemy side are turned 180 degrees around Y.
                effect.transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
            }
            var se = effect.GetComponent<SkillEffect>();
            se.Skill = s;
            se.From = gameObject.transform.position;
            se.To = target.Position;

            se.Begin();

            audio.PlayOneShot(se.Skill.SaEffect, AudioListener.volume);
        }

        /// <summary>
        /// Example: the label shows 50 and Hp is -20, so hpVar is -70 and the number reads -70. The
        /// bar and side total move by only -50, because hpVarToZero stops at zero.
        /// </summary>
        public IEnumerator RefreshStatus() {
            var start = Convert.ToInt32(Th.HpValue.text);
            var hpVar = CorrBattler.Hp - start;

            // No change means no tween, number or death check.
            if (hpVar == 0)
                yield break;
            var hpVarToZero = (CorrBattler.Hp < 0 ? 0 : CorrBattler.Hp) - start;
            Th.HpVar = hpVarToZero;


            UITweener.Begin<TweenHp>(Th.gameObject, 0.2f);
            // The 0.2 s HP tween is queued, so it plays in turn with other queued animations.
            Th.AddToQueue();

            if (_bc.BtlSettings.Type != PlayType.Episode) {
                PlayDamageEffect(hpVar);
            }

            //加减
            var resetHp = _bc.SetTotalHpVar(hpVarToZero, CorrBattler.Type);
            // Waits for the side total to update before checking for death.
            yield return StartCoroutine(resetHp);

            //死亡
            if (CorrBattler.IsLive == false) {
                gameObject.SetActive(false);
                PlayExplEffect();
            }

        }

        public void PlayExplEffect() {
            var be = Instantiate(PBattlerExpl) as GameObject;
            var ce = be.GetComponent<BattlerExpl>();
            ce.Target = this;
            ce.Begin();
        }

        /// <summary>
        /// The scene shakes only for a critical hit that lowers HP; the number is then created
        /// under this card.
        /// </summary>
        private void PlayDamageEffect(int hpVar) {
            var iscritical = CorrBattler.AffectByCritical;
            if (hpVar < 0 && iscritical) {
                BattleViewController.Instance.ShakeScene();
            }

            var dtv = Instantiate(PDamage) as GameObject;
            var damage = dtv.GetComponent<DamageController>();
            damage.Target = gameObject;
            damage.HpVar = hpVar;
            damage.IsCritical = iscritical;

            dtv.AddGameObjectChild(gameObject);
        }
        /// <summary>
        /// Nothing is added in episode battles, when an active slot already shows this sprite, or
        /// when no slot is free.
        /// </summary>
        private IEnumerator ActivateDot(Dot dot) {
            //剧情战斗不显示dot图标
            if (_bc.BtlSettings.Type == PlayType.Episode) {
                yield break;
            }

            //如果已经有了这个buff，就不再添加了
            if (Buffs.Where(p => p.gameObject.activeInHierarchy).Select(d => d.spriteName).Contains(dot.Sprite)) {
                yield break;
            }

            //找出还没有启用的状态图标
            var firstAvail = Buffs.FirstOrDefault(p => !p.gameObject.activeInHierarchy);
            if (firstAvail == null) {
                yield break;
            }

            firstAvail.gameObject.SetActive(true);
            firstAvail.spriteName = dot.Sprite;
            // A temporary 0.2 s fade-in that destroys itself when finished, so a later fade can
            // add a fresh one.
            var ta = firstAvail.gameObject.AddComponent<TweenAlpha>();
            ta.ignoreTimeScale = false;
            ta.from = 0f;
            ta.to = 1f;
            ta.duration = 0.2f;
            ta.method = UITweener.Method.EaseIn;
            ta.onFinished = t => Destroy(ta);
            ta.AddToQueue();

            yield return StartCoroutine(QueueAnimator.Wait());
        }

        /// <summary>
        /// Fades out active icons whose sprite matches no entry of CorrBattler.Dots, and clears all
        /// of them when Dots is null. Icons fade one after another, and the grid is repositioned
        /// after each one.
        /// </summary>
        public IEnumerator RemoveTimedDot() {
            var dots = CorrBattler.Dots;
            var disappears =
                dots == null
                    ? Buffs.Where(s => s.gameObject.activeInHierarchy).ToArray()
                    : Buffs.Where(s => s.gameObject.activeInHierarchy && dots.All(d => d.Sprite != s.spriteName)).ToArray();
            foreach (var disappear in disappears) {
                // Copy so each onFinished lambda keeps its own icon rather than the shared loop
                // variable.
                var temp = disappear;
                var ta = temp.gameObject.AddComponent<TweenAlpha>();
                ta.ignoreTimeScale = false;
                ta.from = 1f;
                ta.to = 0f;
                ta.duration = 0.2f;
                ta.method = UITweener.Method.EaseOut;
                ta.onFinished = t => {
                    Destroy(ta);
                    // Deactivating the slot returns it to the free pool that ActivateDot searches.
                    temp.gameObject.SetActive(false);
                };
                ta.AddToQueue();

                yield return StartCoroutine(QueueAnimator.Wait());
                StatusGrid.repositionNow = true;
            }
        }
    }
}
