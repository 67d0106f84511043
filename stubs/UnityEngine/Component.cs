// Stand-in for UnityEngine.Component and Behaviour: a part of a GameObject.

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject owner;

        internal void Attach(GameObject go) { owner = go; name = go.name; }

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        internal virtual void DestroyComponent()
        {
            // Removed at once here; Unity's Destroy waits until the frame ends.
            owner.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        private bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                bool was = isActiveAndEnabled;
                enabledFlag = value;
                OnEnabledChanged(was);
            }
        }

        public bool isActiveAndEnabled { get { return enabledFlag && gameObject != null && gameObject.activeInHierarchy; } }

        internal virtual void OnEnabledChanged(bool wasActiveAndEnabled) { }
    }
}
