/*
 * Creates one stage button per map slot from a prefab, assigns each the matching stage of the
 * story, and parents it under that slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using DataObj;
using Common;

public class StageMapCtrl : MonoBehaviour
{
    public List<GameObject> Stages;

    public Story CorrStory { get; private set; }

    public void FillStages(Story story, GameObject pStageInfo)
    {
        CorrStory = story;

        // On a count mismatch nothing is created, although CorrStory has already changed.
        if (CorrStory.Stages.Count != Stages.Count)
        {
            GameLog.LogError("Data Mismatch");
            return;
        }

        for (int i = 0; i < Stages.Count; i++)
        {
            GameObject stageUI = GameObject.Instantiate(pStageInfo) as GameObject;

            StageController stageController = stageUI.GetComponent<StageController>();

            stageController.CorrStage = CorrStory.Stages[i];

            // Parent and child
            GlobalUtils.AddGameObjectChild(stageUI, Stages[i], false);
        }
    }
}
