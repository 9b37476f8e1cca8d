// Stand-in for Unity's engine: Transform, with parents, local and world position and rotation.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentField;
        Vector3 localPositionField;
        Quaternion localRotationField = Quaternion.identity;

        internal void CopyLocal(Transform other)
        {
            localPositionField = other.localPositionField;
            localRotationField = other.localRotationField;
        }

        public Vector3 localPosition
        {
            get { return localPositionField; }
            set { localPositionField = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationField; }
            set { localRotationField = value; }
        }

        public Vector3 position
        {
            // World position here leaves out scale: Unity also scales the local position by each
            // parent's scale.
            get { return parentField == null ? localPositionField : parentField.position + parentField.rotation * localPositionField; }
            set { localPositionField = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * (value - parentField.position); }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? localRotationField : parentField.rotation * localRotationField; }
            set { localRotationField = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Transform root { get { return parentField == null ? this : parentField.root; } }

        /// <summary>
        /// Keeps the world position and rotation; both parents are told their children changed. As in
        /// Unity, setting the parent it already has still tells that parent.
        /// </summary>
        public Transform parent
        {
            get { return parentField; }
            set
            {
                if (value == parentField)
                {
                    if (value != null) value.gameObject.SendMessage("OnTransformChildrenChanged");
                    return;
                }
                Transform old = parentField;
                Vector3 pos = position;
                Quaternion rot = rotation;
                SetParentQuiet(value);
                position = pos;
                rotation = rot;
                if (old != null) old.gameObject.SendMessage("OnTransformChildrenChanged");
                // The moved transform itself gets no OnTransformParentChanged message here, though
                // Unity sends it one.
                if (value != null) value.gameObject.SendMessage("OnTransformChildrenChanged");
            }
        }

        internal void SetParentQuiet(Transform value)
        {
            if (parentField != null) parentField.children.Remove(this);
            parentField = value;
            if (value != null) value.children.Add(this);
        }

        public void Rotate(Vector3 eulerAngles)
        {
            localRotationField = localRotationField * Quaternion.Euler(eulerAngles);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotationField = localRotationField * Quaternion.AngleAxis(angle, axis);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target)
        {
            Vector3 dir = target.position - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir);
        }

        public Transform Find(string name)
        {
            // Only a direct child with exactly this name matches here, while Unity's
            // Transform.Find also takes a slash-separated path down through descendants.
            foreach (Transform child in children) if (child.name == name) return child;
            return null;
        }
    }
}
