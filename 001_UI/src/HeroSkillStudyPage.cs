/*
 * Shows a hero skill study panel. Choosing an entry in SkillGroup puts that entry's SkillInfoComp
 * skill into the title and description labels. A study request that arrives by the
 * OnSkillBookStudy message name is passed on to SkillsComp. Closing destroys the panel first and
 * then runs onCloseCallBack, which MyArrayPage uses to unload the prefab and show its own content
 * again.
 */
using UnityEngine;
using Common;

public class HeroSkillStudyPage : MonoBehaviour {

    public UILabel SkillTitle; // 技能标题
    public UILabel SkillDesc;  // 技能说明
    public SelectedGroupComp SkillGroup; // 选中技能
    public HeroSkillsComp SkillsComp; // 三个技能学习控件
    public SkillBooksList BooksList; // 技能书列表
    public OnCloseCallBack onCloseCallBack ; 

	// Use this for initialization
	void Start () {
	    
	}

    void Awake()
    {
        // The selection handler is wired in Awake, so it is in place before any Start runs.
        SkillGroup.onSelected = OnSkillGoSelected;
        SkillsComp.RefreshVal(null);
    }
	
	// Update is called once per frame
	void Update () {
	}

    private void InitVal()
    {
        
    }

    // 点击选中技能按钮
    private void OnSkillGoSelected(GameObject go)
    {
        SkillInfoComp skillInfoComp = go.GetComponent<SkillInfoComp>();
        DataObj.SkillObj skillObj = skillInfoComp.SkillInfo;
        // For example, Lvl 3 with the name X gives "Lv3 X".
        SkillTitle.text = string.Format("Lv{0} {1}", skillObj.Lvl, skillObj.SkillName);
        SkillDesc.text = skillObj.SkillDesc;
    }

    // 点击学习按钮
    private void OnSkillBookStudy(string bookKey)
    {
        // Reached through SendMessageUpwards from a SkillBookItem in this panel's hierarchy, which
        // passes the book's item key.
        GameLog.Log("study the book: " + bookKey);
        SkillsComp.StudyBook(bookKey);
    }

    private void OnBackBtnClick()
    {
        GlobalUtils.DestroyGameObject(this.gameObject);
        if (onCloseCallBack != null)
        {
            onCloseCallBack();
        }
    }

    public delegate void OnCloseCallBack();
}
