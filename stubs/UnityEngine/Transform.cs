// Stand-in for the engine (not the engine itself): Transform, translation only; a child's position
// is its parent's position plus its local position.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component
    {
        public Vector3 localPosition;

        /// <summary>
        /// Holds Euler angles only; nothing turns the children.
        /// </summary>
        public Quaternion rotation;

        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        internal Transform parentTran;

        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get { return parentTran is null ? localPosition : parentTran.position + localPosition; }
            set { localPosition = parentTran is null ? value : value - parentTran.position; }
        }

        public Transform parent
        {
            get { return parentTran; }
        }

        /// <summary>
        /// Keeps the world position, as the engine does by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            if (parentTran is not null)
            {
                parentTran.children.Remove(this);
            }
            else
            {
                Host.roots.Remove(gameObject);
            }
            parentTran = newParent;
            if (newParent is not null)
            {
                newParent.children.Add(this);
            }
            else
            {
                Host.roots.Add(gameObject);
            }
            position = worldPosition;
        }

        /// <summary>
        /// A direct child of that name, else null.
        /// </summary>
        public Transform Find(string childName)
        {
            return children.Find(child => child.gameObject.name == childName);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            rotation.eulerAngles = rotation.eulerAngles + new Vector3(xAngle, yAngle, zAngle);
        }
    }
}
