// Unity engine stand-in: Transform hierarchy with world/local maths (working replacement).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public partial class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform parentValue;
        private Vector3 localPositionValue;
        private Quaternion localRotationValue = Quaternion.identity;
        private Vector3 localScaleValue = Vector3.one;

        protected Transform()
        {
        }

        internal virtual void CopyFrom(Transform other)
        {
            localPositionValue = other.localPositionValue;
            localRotationValue = other.localRotationValue;
            localScaleValue = other.localScaleValue;
            parentValue = other.parentValue;
            if (parentValue != null)
            {
                int i = parentValue.Children.IndexOf(other);
                parentValue.Children[i] = this;
            }
            Children.AddRange(other.Children);
            foreach (var c in Children)
            {
                c.parentValue = this;
            }
            other.Children.Clear();
        }

        public Vector3 localPosition
        {
            get
            {
                return localPositionValue;
            }
            set
            {
                localPositionValue = value;
            }
        }

        public Quaternion localRotation
        {
            get
            {
                return localRotationValue;
            }
            set
            {
                localRotationValue = value;
            }
        }

        public Vector3 localScale
        {
            get
            {
                return localScaleValue;
            }
            set
            {
                localScaleValue = value;
            }
        }

        public Vector3 localEulerAngles
        {
            get
            {
                return localRotationValue.eulerAngles;
            }
            set
            {
                localRotation = Quaternion.Euler(value);
            }
        }

        public Vector3 position
        {
            get
            {
                return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue);
            }
            set
            {
                localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);
            }
        }

        public Quaternion rotation
        {
            get
            {
                return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue;
            }
            set
            {
                localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
            }
        }

        public Vector3 eulerAngles
        {
            get
            {
                return rotation.eulerAngles;
            }
            set
            {
                rotation = Quaternion.Euler(value);
            }
        }

        /// <summary>
        /// Scales are multiplied axis by axis here, ignoring rotation, while Unity derives
        /// lossyScale from the world matrix, so a rotated child under a non-uniformly scaled parent
        /// gets different values.
        /// </summary>
        public Vector3 lossyScale => parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue);

        public Vector3 right
        {
            get
            {
                return rotation * Vector3.right;
            }
            set
            {
                rotation = Quaternion.FromToRotation(Vector3.right, value);
            }
        }

        public Vector3 up
        {
            get
            {
                return rotation * Vector3.up;
            }
            set
            {
                rotation = Quaternion.FromToRotation(Vector3.up, value);
            }
        }

        public Vector3 forward
        {
            get
            {
                return rotation * Vector3.forward;
            }
            set
            {
                rotation = Quaternion.LookRotation(value);
            }
        }

        public Transform parent
        {
            get
            {
                return parentValue;
            }
            set
            {
                SetParent(value, true);
            }
        }

        public Transform root => parentValue == null ? this : parentValue.root;

        public int childCount => Children.Count;

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentValue))
            {
                return;
            }
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            bool wasLive = gameObject.IsLive;
            parentValue?.Children.Remove(this);
            parentValue = p;
            p?.Children.Add(this);
            if (p == null)
            {
                gameObject.sceneHandle = SceneManagement.SceneManager.ActiveSceneHandle;
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            bool isLive = gameObject.IsLive;
            if (wasLive && !isLive)
            {
                Lifecycle.Deactivate(gameObject);
            }
            else if (!wasLive && isLive)
            {
                Lifecycle.Activate(gameObject);
            }
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        internal void AttachSilently(Transform p)
        {
            parentValue = p;
            p.Children.Add(this);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            var local = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, point);
            return parentValue == null ? local : parentValue.TransformPoint(local);
        }

        public Vector3 TransformPoint(float x, float y, float z)
        {
            return TransformPoint(new Vector3(x, y, z));
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = parentValue == null ? point : parentValue.InverseTransformPoint(point);
            var unrotated = Quaternion.Inverse(localRotationValue) * (p - localPositionValue);
            return new Vector3(Div(unrotated.x, localScaleValue.x), Div(unrotated.y, localScaleValue.y), Div(unrotated.z, localScaleValue.z));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 TransformVector(Vector3 vector)
        {
            return TransformPoint(vector) - TransformPoint(Vector3.zero);
        }

        public void Translate(Vector3 translation)
        {
            Translate(translation, Space.Self);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }

        public void Translate(Vector3 translation, Transform relativeTo)
        {
            position += relativeTo == null ? translation : relativeTo.TransformDirection(translation);
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= Children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return Children[index];
        }

        public Transform Find(string n)
        {
            var parts = n.Split('/');
            Transform current = this;
            foreach (var part in parts)
            {
                current = current.Children.FirstOrDefault(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public int GetSiblingIndex()
        {
            // A root object always gets 0 here, while Unity returns its place among the scene's
            // root objects.
            return parentValue == null ? 0 : parentValue.Children.IndexOf(this);
        }

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.parentValue)
            {
                if (t == p)
                {
                    return true;
                }
            }
            return false;
        }

        public IEnumerator GetEnumerator()
        {
            return Children.ToList().GetEnumerator();
        }
    }

    public partial class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }
    }
}
