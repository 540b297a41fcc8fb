// Stand-in for UnityEngine.Component and Behaviour (Unity engine): the owning object, the
// component lookups, Unity 4's shortcut properties and the enabled flag.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject attachedTo;

        public GameObject gameObject { get { return attachedTo; } }

        public Transform transform { get { return attachedTo.transform; } }

        public string tag { get { return attachedTo.tag; } set { attachedTo.tag = value; } }

        public bool CompareTag(string t) { return attachedTo.tag == t; }

        public T GetComponent<T>() { return attachedTo.GetComponent<T>(); }

        public Component GetComponent(Type type) { return attachedTo.GetComponent(type); }

        public Component GetComponent(string type) { return attachedTo.GetComponent(type); }

        public T[] GetComponents<T>() { return attachedTo.GetComponents<T>(); }

        public Component[] GetComponents(Type type) { return attachedTo.GetComponents(type); }

        public T GetComponentInChildren<T>() { return attachedTo.GetComponentInChildren<T>(); }

        public Component GetComponentInChildren(Type type) { return attachedTo.GetComponentInChildren(type); }

        public T[] GetComponentsInChildren<T>() { return attachedTo.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return attachedTo.GetComponentsInChildren<T>(includeInactive); }

        public Component[] GetComponentsInChildren(Type type) { return attachedTo.GetComponentsInChildren(type); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return attachedTo.GetComponentsInChildren(type, includeInactive); }

        public T GetComponentInParent<T>() { return attachedTo.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { attachedTo.SendMessage(methodName); }

        public void SendMessage(string methodName, object value) { attachedTo.SendMessage(methodName, value); }

        public void SendMessage(string methodName, SendMessageOptions options) { attachedTo.SendMessage(methodName, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options) { attachedTo.SendMessage(methodName, value, options); }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            attachedTo.SendMessageUpwards(methodName, value, options);
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            attachedTo.BroadcastMessage(methodName, value, options);
        }

        // Unity 4's shortcuts to the object's components.
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return enabledFlag && gameObject.activeInHierarchy; } }
    }
}
