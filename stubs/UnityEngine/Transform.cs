// Headless stand-in for the Unity engine (4.6 API shape): Transform, with parent scale applied and rotation kept but not applied to positions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Vector3 localScl = Vector3.one;
        Quaternion localRot = Quaternion.identity;
        // The last world position set under a parent, so that reading it back gives the same floats.
        bool cached;
        Vector3 cParentPos, cParentScale, cLocal, cWorld;

        internal Transform() { }
        static bool Same(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        static float Div(float a, float s) { return s == 0f ? 0f : a / s; }
        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }

        public Vector3 position
        {
            get
            {
                if (parentTr == null)
                {
                    return localPos;
                }
                Vector3 pp = parentTr.position, ps = parentTr.lossyScale;
                if (cached && Same(pp, cParentPos) && Same(ps, cParentScale) && Same(localPos, cLocal))
                {
                    return cWorld;
                }
                return new Vector3(pp.x + ps.x * localPos.x, pp.y + ps.y * localPos.y, pp.z + ps.z * localPos.z);
            }
            set
            {
                if (parentTr == null)
                {
                    localPos = value;
                    return;
                }
                Vector3 pp = parentTr.position, ps = parentTr.lossyScale;
                localPos = new Vector3(Div(value.x - pp.x, ps.x), Div(value.y - pp.y, ps.y), Div(value.z - pp.z, ps.z));
                cached = true;
                cParentPos = pp;
                cParentScale = ps;
                cLocal = localPos;
                cWorld = value;
            }
        }

        public Vector3 lossyScale { get { return parentTr == null ? localScl : Vector3.Scale(parentTr.lossyScale, localScl); } }
        public Quaternion rotation { get { return parentTr == null ? localRot : parentTr.rotation * localRot; } set { localRot = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; } }
        /// <summary>
        /// Only a setter in this stub; Unity's localEulerAngles can also be read back.
        /// </summary>
        public Vector3 localEulerAngles { set { localRot = Quaternion.Euler(value); } }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTr != null)
                {
                    t = t.parentTr;
                }
                return t;
            }
        }

        public Transform parent { get { return parentTr; } set { SetParent(value, true); } }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (IsNull(p))
            {
                p = null;
            }
            if (ReferenceEquals(p, parentTr))
            {
                return;
            }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (parentTr != null)
            {
                parentTr.children.Remove(this);
            }
            parentTr = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            cached = false;
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            Engine.Refresh(gameObject);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        // A direct child by name, or a path "a/b" down the children.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.children)
                {
                    if (c.name == part)
                    {
                        found = c;
                        break;
                    }
                }
                if (found == null)
                {
                    return null;
                }
                t = found;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }
        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
    }
}
