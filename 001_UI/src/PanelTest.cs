/*
 * LoadHeroArray calls Resources.Load on the HeroArray prefab path; other methods are empty.
 */
using DataObj;
using UnityEngine;

public class PanelTest : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    void LoadHeroArray()
    {
        Resources.Load("Prefab/HeroArray/HeroArray");
    }
}
