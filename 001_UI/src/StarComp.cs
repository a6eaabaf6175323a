/*
 * Shows up to five stars by cloning a hidden template sprite. Clones are created only when more
 * are needed, then reused, and any beyond the current count are hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarComp : MonoBehaviour
{
    public GameObject GoSpriteStar;
    public int PaddingX;
    /// <summary>
    /// Star i is placed at i * PaddingX and -i * PaddingY, e.g. with the defaults the third star
    /// sits 44 units below the first.
    /// </summary>
    public int PaddingY = 22;
    public Vector3 StarSize = new Vector3(28, 28);

    int _starNum;
    public int StarNum
    {
        get { return _starNum; }
        set
        {
            _starNum = value;
            // Values above 5 are logged and clamped to 5; there is no lower clamp, and zero or a
            // negative value simply hides every star.
            if (_starNum > 5)
            {
                GameLog.LogError("Quality num: " + value);
                _starNum = 5;
            }
            // Skipped while the object is inactive; Start does the first layout.
            if (this.gameObject.activeSelf)
            {
                UpdateStar();
            }
        }
    }

    List<GameObject> _goStarList = new List<GameObject>();

    private void UpdateStar()
    {
        // Creates only the missing clones, starting from the current count, e.g. going from 3 to 5
        // adds stars 3 and 4.
        for (int i = _goStarList.Count; i < _starNum; i++)
        {
            var goStar = (GameObject)UnityEngine.GameObject.Instantiate(GoSpriteStar);
            goStar.transform.parent = this.gameObject.transform;
            goStar.transform.localPosition = new Vector3(i * PaddingX, -1 * i * PaddingY, GoSpriteStar.transform.localPosition.z);
            goStar.transform.localScale = StarSize;
            _goStarList.Add(goStar);
        }
        for (int i = 0; i < _goStarList.Count; i++)
        {
            GameObject go = _goStarList[i];
            // Hides the surplus, e.g. after 5 stars a count of 2 leaves three clones hidden but
            // kept.
            go.SetActive(i < _starNum);
        }
    }


    // Use this for initialization
    void Awake()
    {
        // Hides the template; clones copy its inactive state until UpdateStar activates them.
        GoSpriteStar.SetActive(false);
    }

    void Start()
    {
        UpdateStar();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
