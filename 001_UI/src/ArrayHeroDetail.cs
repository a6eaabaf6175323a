/*
 * Shows one hero's details. Start hooks the skill group's selection to a
 * SendMessageUpwards("DisplaySkillStudyPage") request and publishes the singleton. Each enable
 * refreshes the hero data, equipment and skill subpanels.
 */
using UnityEngine;

public class ArrayHeroDetail : MonoBehaviour
{
	private static ArrayHeroDetail _instance;
	public static ArrayHeroDetail Instance
	{
		get{ return _instance; }
	}

	public SelectedGroupComp SkillGroup;
	public MyArray.HeroDataComp CompHeroData;
	public HeroSkillsComp SkillsComp;
	public HeroEquipsComp EquipsComp;

	
	void Start ()
	{
		SkillGroup.onSelected = new SelectedGroupComp.OnSelected(OnSkillCompClicked);
		// Instance stays null until this Start runs, so other components must not read it earlier.
		_instance = this;
	}

	void OnEnable()
	{
		Refresh ();
	}
	
	void OnSkillCompClicked(GameObject go)
	{
		NavigateToSkillDetailPage ();
	}

	private void NavigateToSkillDetailPage()
	{
		SendMessageUpwards("DisplaySkillStudyPage");
	}

	void Update () {
	
	}

	public void Refresh()
	{
		CompHeroData.RefreshVal ();
		EquipsComp.RefreshVal ();
		SkillsComp.RefreshVal ();
	}
}
