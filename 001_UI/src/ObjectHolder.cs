/*
 * Holds a list of objects and returns the one whose name matches the given name.
 */
using System.Collections.Generic;
using Common.Linq;
using UnityEngine;
using Common;

public class ObjectHolder : MonoBehaviour
{
    public List<GameObject> ObjsForClone;

    public GameObject GetByName(string oName)
    {
        return ObjsForClone.SingleOrDefault(p => p.name == oName);
    }
}
