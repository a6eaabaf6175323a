/*
 * Extension helpers for GameObject: three overloads search upward from an object's parent for a
 * component (by generic type, type name string, or Type), and a fourth destroys every child. The
 * search overloads share one recursive shape: a null input logs an error and returns null, a
 * parentless object returns null, and otherwise each ancestor is checked in turn until one has the
 * component or the root is reached.
 */
using System;
using UnityEngine;

namespace Common
{
    public static class GameObjectExts
    {
        /// <summary>
        /// The object itself is never checked; the search starts at its parent. When the parent is
        /// the root, whatever the root has (possibly null) is returned, which ends the recursion.
        /// </summary>
        public static T GetComponentInParent<T>(this GameObject obj) where T : UnityEngine.Component
        {
            if (obj == null)
            {
                GameLog.LogError("Null OBJECT");
                return null;
            }
            var parent = obj.transform.parent;
            if (parent == null)
            {
                return null;
            }
            if (parent == obj.transform.root)
            {
                return parent.GetComponent<T>();
            }
            var res = parent.GetComponent<T>();
            if (res != null)
            {
                return res;
            }
            // Recurse from the parent so that its own parent is checked next; the depth is bounded
            // by the depth of the hierarchy.
            return GetComponentInParent<T>(parent.gameObject);
        }

        public static Component GetComponentInParent(this GameObject obj, string type)
        {
            if (obj == null)
            {
                GameLog.LogError("Null OBJECT");
                return null;
            }
            var parent = obj.transform.parent;
            if (parent == null)
            {
                return null;
            }
            if (parent == obj.transform.root)
            {
                return parent.GetComponent(type);
            }
            var res = parent.GetComponent(type);
            if (res != null)
            {
                return res;
            }
            return GetComponentInParent(parent.gameObject, type);
        }

        public static Component GetComponentInParent(this GameObject obj, Type type)
        {
            if (obj == null)
            {
                GameLog.LogError("Null OBJECT");
                return null;
            }
            var parent = obj.transform.parent;
            if (parent == null)
            {
                return null;
            }
            if (parent == obj.transform.root)
            {
                return parent.GetComponent(type);
            }
            var res = parent.GetComponent(type);
            if (res != null)
            {
                return res;
            }
            return GetComponentInParent(parent.gameObject, type);
        }

        public static GameObject RemoveChildren(this GameObject obj, bool disableBeforeDestory = false)
        {
            if (obj == null) return null;
            // Destroy is deferred to the end of the frame, so the children stay under the
            // transform while this loop walks it. They also stay visible until then unless they
            // are disabled first.
            foreach (Transform child in obj.transform)
            {
                if (disableBeforeDestory)
                {
                    child.gameObject.SetActive(false);
                }
                GameObject.Destroy(child.gameObject);
            }
            // Returns the same object for chaining. A null input returns null without logging,
            // unlike the search methods.
            return obj;
        }
    }
}
