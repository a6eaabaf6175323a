/*
 * Singleton overlay that shows tutorial hints; lessons drive it through Instance. InitGameObject
 * loads the prefab once, clones it under the stretch root and leaves it hidden. ShowHint activates
 * it with an arrow placed beside a target widget, and ShowGuider activates it with a text dialog;
 * both return the instance. While the overlay is enabled, the InGuide flag is set in
 * GlobalData.Status. Close destroys the object and clears the static references, and it unloads
 * the prefab, so the next InitGameObject loads it again.
 */
using UnityEngine;
using Common;

namespace UI.Guide
{
    public class UserGuide : MonoBehaviour
    {
        public GameObject DialogGuide;   // 对话框的引导界面
        public UILabel DialogInfoLabel;  // 对话框引导界面的提示信息

        public GameObject ArrowGuide;    // 箭头的引导界面
        public UISprite MaskBg;          // 背景
        public GameObject ArrowSprite;   // 箭头

        public GameObject ArrowInfo;     // 箭头引导界面的提示信息
        public UILabel ArrowInfoLabel;   // 箭头引导提示信息的UILabel
        
        /// <summary>
        /// Guide and step ids; nothing in the code shown reads or writes them.
        /// </summary>
        private int gId;                 // 引导的guide的ID
        private int stepId;              // 引导的guide的step的ID

        private static GameObject _instanceGO;
        private static UserGuide _instance;
        private DataObj.UserGuideObj ugo = new DataObj.UserGuideObj();

        #region 方法

        //Static Members
        public static UserGuide Instance
        {
            get { return _instance; }
        }

        //生命周期
        public static void InitGameObject(OnGameObjectLoadComplete onComplete)
        {
            if (_instance != null)
            {
                // When already loaded the callback receives the existing clone, whereas the first
                // load passes the loaded prefab asset o1.
                onComplete(_instanceGO);
                return;
            }

            GlobalUtils.LoadGameObject("Prefab/Guide/UserGuide", o1 =>
            {
                _instanceGO = Instantiate(o1) as GameObject;

                // If the clone is not a GameObject, the method returns without setting the
                // instance or calling onComplete.
                if (_instanceGO == null){return;}

                _instance = _instanceGO.GetComponent<UserGuide>();
                _instance.transform.parent = GlobalUtils.GetStretchGameObject().transform;
                _instance.transform.localPosition = Constants.POPUP_USER_GUIDE_VECTOR3;
                _instance.transform.localScale = new Vector3(1, 1, 1);

                // Kept hidden until ShowHint or ShowGuider activates it.
                _instanceGO.SetActive(false);
                onComplete(o1);
            }, true);
        }

        void Start()
        {
            gameObject.SetActive(true);
            // Dims the background mask to 60% opacity behind the hint.
            MaskBg.alpha = 0.6f;
        }

        void OnEnable()
        {
            // OR adds the InGuide bit without disturbing other status bits.
            GlobalData.Status = GlobalData.Status | GlobalData.GameStatus.InGuide;
        }

        void OnDisable()
        {
            // XOR flips the bit, so the check ensures it only clears a bit that is set; an
            // unguarded XOR would set it when it was clear.
            if (GlobalData.InStatus(GlobalData.GameStatus.InGuide))
            {
                GlobalData.Status = GlobalData.Status ^ GlobalData.GameStatus.InGuide;
            }
        }

        void Update()
        {
        }

        
        // 屏幕点击的监听, Using By:MaskBtn.functionName = "ShowNextGuideStep";
        public void ShowNextGuideStep()
        {
            // Turns a tap on the mask into the "gui_screen_click" event for whoever listens.
            EventDespatcher.Instance.despatch("gui_screen_click", gameObject);
        }

        #region ShowHint/ShowGuider
        // 显示箭头的引导界面，tipInfo为提示的信息，targetGo为要点击的对象的GameObject
        public UserGuide ShowHint(string tipInfo, GameObject targetGo, Vector3 sizeFineTurn, Directs directs)
        {
            _instanceGO.SetActive(true);

            DialogGuide.SetActive(false);
            ArrowGuide.SetActive(true);
            // Rotate below is relative, so the angles are zeroed first; without this, repeated
            // LEFT or RIGHT calls would stack another 90 degrees each time.
            InitPosition();

            // Converts the target's world position into this overlay's local space, where the
            // arrow is placed.
            Vector3 localpos = Instance.transform.worldToLocalMatrix.MultiplyPoint3x4(targetGo.transform.position);
            // Bounds of the target's widgets in its own space. Expand adds sizeFineTurn to the
            // full size, so each extent grows by half of it; every caller shown passes zero.
            Bounds bd = NGUIMath.CalculateRelativeWidgetBounds(targetGo.transform, targetGo.transform);

            bd.Expand(sizeFineTurn);

            Vector3 size = bd.extents;
            GameLog.Log("bunds sz:" + size.ToString());

            Vector3 arrowPos = ArrowSprite.transform.localPosition;
            Vector3 pos;

            pos = new Vector3();

            ArrowInfoLabel.text = tipInfo;

            // LEFT sets the arrow at the target's right edge and RIGHT at its left edge, each
            // rotated a quarter turn toward the target. TOP leaves the arrow where it was. Any
            // other value, such as DOWN, puts it at the top edge: a target at (100, 200) with
            // extents (40, 30) gets the arrow at (100, 230).
            switch (directs)
            {
                case Directs.TOP:
                    break;
                case Directs.LEFT:
                    pos.x = localpos.x + size.x;
                    pos.y = localpos.y;
                    pos.z = arrowPos.z;
                    ArrowSprite.transform.localPosition = pos;
                    ArrowSprite.transform.Rotate(0, 0, -90);
                    // The label is counter-rotated, and moved up 50 from the 127 set by
                    // InitPosition to 177.
                    ArrowInfo.transform.Rotate(0, 0, 90);
                    var v1 = ArrowInfo.transform.localPosition;
                    var v2 = new Vector3(0, 50, 0);
                    ArrowInfo.transform.localPosition = v2 + v1;
                    break;
                case Directs.RIGHT:
                    pos.x = localpos.x - size.x;
                    pos.y = localpos.y;
                    pos.z = arrowPos.z;
                    ArrowSprite.transform.localPosition = pos;
                    ArrowSprite.transform.Rotate(0, 0, 90);
                    ArrowInfo.transform.Rotate(0, 0, -90);
                    var v3 = ArrowInfo.transform.localPosition;
                    var v4 = new Vector3(0, 50, 0);
                    ArrowInfo.transform.localPosition = v4 + v3;
                    break;
                default:
                    pos.x = localpos.x;
                    pos.y = localpos.y + size.y;
                    pos.z = arrowPos.z;
                    ArrowSprite.transform.localPosition = pos;
                    break;
            }

            return _instance;
        }

        void InitPosition()
        {
            Vector3 testVector = ArrowSprite.transform.eulerAngles;
            testVector.z = 0f;
            ArrowSprite.transform.eulerAngles = testVector;

            Vector3 testVector2 = ArrowInfo.transform.eulerAngles;
            testVector2.z = 0f;
            ArrowInfo.transform.eulerAngles = testVector2;

            // Every hint starts with the label at local y 127 before a direction adjusts it.
            ArrowInfo.transform.localPosition = new Vector3(0, 127, 0);
        }

        // 显示对话框的引导界面，tipInfo为提示的信息, pos为对话框的位置
        public UserGuide ShowGuider(string tipInfo, Vector3 pos)
        {
            // Shows the dialog form and hides the arrow form; pos is not used.
            _instanceGO.SetActive(true);

            DialogGuide.SetActive(true);
            ArrowGuide.SetActive(false);

            DialogInfoLabel.text = tipInfo;

            return _instance;
        }
        #endregion

        // 关闭引导
        public void Close()
        {

            // Static references are cleared so InitGameObject treats the guide as unloaded and
            // creates a new one.
            _instance = null;
            _instanceGO = null;

            Destroy(gameObject);

            GlobalUtils.UnloadGameObject("Prefab/Guide/UserGuide", true);
            GameLog.Log("ShowGuide Closed");
        }

        #endregion
        public enum GuideType {
            ZHANYI,
            JIUGUAN,
            TASK,
            XUNLIANCHANG,
            TIEJIANGPU,
            YANJIUYUAN,
            JINKUANG,
            SHOP,
            JINGJICHANG,
            ENDLESSTOWER,
            SPECIAL,
            ROB,
            DAILYTASK
        };
        public delegate void OnGameObjectLoadComplete(Object o);
    }
}
