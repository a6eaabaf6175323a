/*
 * Plays a one-shot upgrade animation over a given object.
 */
using System;
using Common;
using UnityEngine;
using Object = System.Object;
using UObject = UnityEngine.Object;

public class EquipUpgradeEffect:MonoBehaviour
{
	void Start()
	{

    }

	void Update()
	{

	}

	public static void Display(GameObject parent)
	{
		// After the prefab loads, the copy is parented under parent, pushed to z = -20 and scaled
		// 1.5x. When its child AnimationHandler reports completion, the copy is destroyed and the
		// prefab at the same path is unloaded.
		Common.GlobalUtils.LoadGameObject("Prefab/Component/Anim/EquipUpgradeEffect", delegate(UObject o)
			{
				GameObject go = GameObject.Instantiate(o) as GameObject;
				go.transform.parent = parent.transform;
				Vector3 pos = Vector3.zero;
				pos.z = -20;
				go.transform.localPosition = pos;
				go.transform.localScale = Vector3.one * 1.5f;
				EquipUpgradeEffect ins = go.GetComponent<EquipUpgradeEffect>();
				AnimationHandler ah = go.GetComponentInChildren<AnimationHandler>();
				ah.onPlayComplete = delegate
				{
					UObject.Destroy(go);
					Common.GlobalUtils.UnloadGameObject("Prefab/Component/Anim/EquipUpgradeEffect",true);
				};
			}, true);
	}
}
