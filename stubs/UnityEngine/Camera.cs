// Stand-in for UnityEngine.Camera (Unity engine): keeps its settings; the main camera is the first
// enabled camera of the scene. Screen and world points convert with plain projection maths over
// the stand-in's fixed screen. Nothing is rendered.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        /// <summary>Unity 4's old name of fieldOfView.</summary>
        public float fov { get { return fieldOfView; } set { fieldOfView = value; } }

        /// <summary>The enabled cameras of the scene.</summary>
        public static Camera[] allCameras
        {
            get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); }
        }

        /// <summary>Unity 4's old name of Camera.main.</summary>
        public static Camera mainCamera { get { return allCameras.FirstOrDefault(); } }

        private static float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>Half the view's height at the given depth.</summary>
        private float HalfHeight(float depth)
        {
            return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
        }

        /// <summary>Pixels from the bottom left; z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float half = HalfHeight(local.z);
            if (half == 0f) return new Vector3(Screen.width / 2f, Screen.height / 2f, local.z);
            return new Vector3((local.x / (half * aspect) + 1f) * 0.5f * Screen.width,
                               (local.y / half + 1f) * 0.5f * Screen.height, local.z);
        }

        /// <summary>The world point at the screen position, z in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float half = HalfHeight(position.z);
            var local = new Vector3((position.x / Screen.width * 2f - 1f) * half * aspect,
                                    (position.y / Screen.height * 2f - 1f) * half, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}
