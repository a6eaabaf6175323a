using UnityEngine;

public class CategoryWelfare : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void Display ()
	{
		// 每次切到福利标签, 重新获取公会信息并刷新各福利条目
		UI.Union.Welfare.UnionWelfareMainController.Instance.Init();
	}
}
