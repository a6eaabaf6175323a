/*
 * Chooses between the union list for joining and the panel for the player's own union, depending
 * on whether GlobalData.Player.UnionId is above zero, and shows the matching navigation group.
 * Init runs on Start and again after a union is created, dismissed or quit.
 */
using UnityEngine;
using DataObj;
using Common;

/// <summary>
/// 公会主页面
/// </summary>
public class UnionMainPage : MonoBehaviour {

	public GameObject NavigationBtns1;
	public GameObject NavigationBtns2;
	public PanelUnionApply ApplyUnionPanel;
	public PanelUnionMaintain MaintainUnionPanel;

	/// <summary>
	/// 获取实例
	/// </summary>
	private static UnionMainPage Instance { get; set; }

	/// <summary>
	/// 是否激活BTNS2按钮组
	/// </summary>
	public static bool NaviBtns2Enabled {
		// Goes through the static Instance set in Awake, so it only works after a page has
		// awakened, and it reaches the most recently awakened one.
		set {
			Instance.NavigationBtns2.SetActive(value);
		}
	}

	#region 生命周期函数
	// Use this for initialization
	void Start () {
		this.Init();
	}
	
	// Update is called once per frame
	void Update () {
	}
	#endregion
	
	#region 私有方法
	/// <summary>
	/// 初始化
	/// </summary>
	void Init() {
		// Both panels are hidden first, so only the one chosen below ends up active.
		ApplyUnionPanel.gameObject.SetActive(false);
		MaintainUnionPanel.gameObject.SetActive(false);
		if (GlobalData.Player.UnionId > 0) {
			NavigationBtns1.SetActive(false);
			NavigationBtns2.SetActive(true);
			MaintainUnionPanel.gameObject.SetActive(true);
			MaintainUnionPanel.DisplayUnionInfo();
		}
		else {
			NavigationBtns1.SetActive(true);
			NavigationBtns2.SetActive(false);
			ApplyUnionPanel.gameObject.SetActive(true);
			ApplyUnionPanel.DisplayUnionList();
		}
	}
	
	#endregion
	
	#region 事件处理
	void OnCreateUnionComplete() {
		this.Init();
	}
	
	void OnDismissUnionComplete() {
		this.Init();
	}
	
	void OnQuitUnionComplete() {
		this.Init();
	}
	#endregion

	#region 生命周期函数
	void Awake() {
		Instance = this;
	}
	#endregion
}
