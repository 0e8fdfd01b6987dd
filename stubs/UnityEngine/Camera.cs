// Stand-in for UnityEngine.Camera: orthographic, looking along +z; screen <-> world conversions.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

        public static Camera main
        {
            get
            {
                // The first enabled camera on an active object, whatever its tag; Unity's
                // Camera.main needs the MainCamera tag.
                foreach (var c in Engine.ActiveComponents()) if (c is Camera cam && cam.enabled) return cam;
                return null;
            }
        }

        /// <summary>
        /// Orthographic only; Unity also converts for perspective cameras.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float nx = (p.x - rect.x * Screen.width) / (rect.width * Screen.width) * 2 - 1;
            float ny = (p.y - rect.y * Screen.height) / (rect.height * Screen.height) * 2 - 1;
            return transform.position + transform.rotation * new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            return new Vector3((l.x / (orthographicSize * aspect) + 1) / 2 * rect.width * Screen.width + rect.x * Screen.width,
                (l.y / orthographicSize + 1) / 2 * rect.height * Screen.height + rect.y * Screen.height, l.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.rotation * Vector3.forward);
        }
    }
}
