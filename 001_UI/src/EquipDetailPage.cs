/*
 * Page holding one EquipList. DisplayEquip passes a category through to it, Instance points at the
 * latest page to run Start, and the back button runs onCloseCallBack before destroying the page.
 */
using UObject = UnityEngine.Object;
using UnityEngine;
using Common;

public class EquipDetailPage : MonoBehaviour
{
	public EquipList ItemsList;
    public delegate void OnCloseCallBack();
	public OnCloseCallBack onCloseCallBack;

	private static EquipDetailPage _instance;
	public static EquipDetailPage Instance
	{
		get
		{
			return _instance;
		}
	}
	void Start()
	{
		_instance = this;
	}

	void Update()
	{

	}

	public void DisplayEquip(string category)
	{
		ItemsList.DisplayEquip(category);
	}

	void OnBackBtnClick()
	{
		if (onCloseCallBack != null)
		{
			onCloseCallBack();
		}
		UObject.Destroy(gameObject);
	}
}
