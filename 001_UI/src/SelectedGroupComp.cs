/*
 * Receives clicks from child SelectedComp items, makes the clicked one the only selected item,
 * then reports it through onSelected.
 */
using UnityEngine;

public class SelectedGroupComp : MonoBehaviour
{
    public delegate void OnSelected(GameObject go);
    public OnSelected onSelected;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCompClick(GameObject go)
    {
        // Uses Unity's default lookup, which covers active descendants only.
        SelectedComp[] segments = gameObject.GetComponentsInChildren<SelectedComp>();
        foreach (SelectedComp seg in segments)
        {
            seg.IsSelected = (seg.gameObject == go);
        }

        // Selection states are updated before the listener is told.
        if (onSelected != null) { onSelected.Invoke(go); }
    }
}
