// Stand-in of UnityEngine.Transform for running the game's scripts outside Unity (not Unity's code).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        internal Vector3 _lp, _ls = Vector3.one;
        internal Quaternion _lr = Quaternion.identity;

        internal Transform() { }

        public Vector3 localPosition { get => _lp; set => _lp = value; }
        public Vector3 localScale { get => _ls; set => _ls = value; }
        public Quaternion localRotation { get => _lr; set => _lr = value; }
        public Vector3 localEulerAngles { get => _lr.eulerAngles; set => _lr = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => _parent == null ? _lp : _parent.localToWorld.MultiplyPoint3x4(_lp);
            set => _lp = _parent == null ? value : _parent.worldToLocalMatrix.MultiplyPoint3x4(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? _lr : _parent.rotation * _lr;
            set => _lr = _parent == null ? value : _parent.rotation.Inverse * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// lossyScale multiplies local scales component by component and ignores rotation, unlike
        /// Unity, whose value comes from the whole world matrix and differs when a rotated parent
        /// is scaled unevenly.
        /// </summary>
        internal Vector3 lossyScale => _parent == null ? _ls : Vector3.Scale(_parent.lossyScale, _ls);
        internal Matrix4x4 localToWorld => _parent == null ? Matrix4x4.TRS(_lp, _lr, _ls) : _parent.localToWorld * Matrix4x4.TRS(_lp, _lr, _ls);
        public Matrix4x4 worldToLocalMatrix => _parent == null ? Matrix4x4.InverseTRS(_lp, _lr, _ls) : Matrix4x4.InverseTRS(_lp, _lr, _ls) * _parent.worldToLocalMatrix;

        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        public Transform Find(string name)
        {
            var t = this;
            foreach (var seg in name.Split('/'))
            {
                t = t._children.Find(c => c.gameObject.name == seg);
                if (t == null) return null;
            }
            return t;
        }

        // Setting parent keeps the world position, rotation and scale, as in Unity.
        public Transform parent
        {
            get => _parent;
            set
            {
                if (ReferenceEquals(value, _parent)) return;
                for (var p = value; p != null; p = p._parent)
                    if (p == this) { Debug.LogError("Transform.parent: " + name + " cannot go under its own child"); return; }
                Vector3 wp = position, ws = lossyScale;
                Quaternion wr = rotation;
                var go = gameObject;
                if (_parent != null) _parent._children.Remove(this); else Engine.Roots.Remove(go);
                _parent = null;
                if (value != null) value.Adopt(this);
                else { go._asset = false; Engine.Roots.Add(go); }
                if (value == null) { _lp = wp; _lr = wr; _ls = ws; }
                else
                {
                    _lp = value.worldToLocalMatrix.MultiplyPoint3x4(wp);
                    _lr = value.rotation.Inverse * wr;
                    var ps = value.lossyScale;
                    _ls = new Vector3(ps.x == 0 ? _ls.x : ws.x / ps.x, ps.y == 0 ? _ls.y : ws.y / ps.y, ps.z == 0 ? _ls.z : ws.z / ps.z);
                }
                Engine.Refresh(go);
            }
        }

        // Links a child without keeping world values or sending messages (for trees being built).
        internal void Adopt(Transform child) { child._parent = this; _children.Add(child); }

        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        public void Rotate(Vector3 eulerAngles) => Rotate(eulerAngles, Space.Self);
        public void Rotate(Vector3 eulerAngles, Space space) => Turn(Quaternion.Euler(eulerAngles), space);
        public void Rotate(Vector3 axis, float angle, Space space) => Turn(Quaternion.AngleAxis(angle, axis), space);
        void Turn(Quaternion q, Space s)
        {
            if (s == Space.Self) _lr = _lr * q;
            else rotation = q * rotation;
        }
    }
}
