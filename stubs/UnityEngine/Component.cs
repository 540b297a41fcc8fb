// Stand-in for UnityEngine.Component and Behaviour (Unity engine): the owning object, the
// component lookups, Unity 4's shortcut properties and the enabled flag.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject attachedTo;

        /// <summary>
        /// This still gives the old object after the component has been destroyed, whereas Unity
        /// throws a MissingReferenceException.
        /// </summary>
        public GameObject gameObject { get { return attachedTo; } }

        public Transform transform { get { return attachedTo.transform; } }

        public string tag { get { return attachedTo.tag; } set { attachedTo.tag = value; } }

        public T GetComponent<T>() { return attachedTo.GetComponent<T>(); }

        public T[] GetComponents<T>() { return attachedTo.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return attachedTo.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return attachedTo.GetComponentsInChildren<T>(); }

        public void SendMessage(string methodName) { attachedTo.SendMessage(methodName); }

        public void SendMessage(string methodName, SendMessageOptions options) { attachedTo.SendMessage(methodName, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options) { attachedTo.SendMessage(methodName, value, options); }

        // Unity 4's shortcuts to the object's components.
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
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
