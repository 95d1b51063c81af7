// Stand-in for UnityEngine.Camera and Screen (headless .NET build): the screen is a fixed size,
// and a camera maps screen pixels to the world and back. The main camera
// also sends OnMouseDown to the collider under the pointer when the left button goes down, as
// Unity's mouse events do. Nothing is drawn.
namespace UnityEngine
{
    public static class Screen
    {
        static int s_width = 1080;
        static int s_height = 1920;

        // In pixels; a portrait phone screen.
        public static int width
        {
            get { return s_width; }
        }

        public static int height
        {
            get { return s_height; }
        }
    }

    // Looks along its transform's forward axis over the whole screen. Orthographic: the view is
    // centred on the camera, 2 * orthographicSize high and aspect times that wide. Screen points
    // carry in z the distance in front of the camera.
    public sealed class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic = true;
        [SerializeField] float m_OrthographicSize = 5f;

        static Camera()
        {
            Engine.s_beforeUpdate += SendMouseEvents;
        }

        // The first enabled camera tagged "MainCamera" on an active object in the running scene.
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.AllLiveObjects(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = m_OrthographicSize;
            float halfWidth = halfHeight * aspect;
            Vector3 local = new Vector3(
                (position.x / Screen.width * 2f - 1f) * halfWidth,
                (position.y / Screen.height * 2f - 1f) * halfHeight,
                position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = m_OrthographicSize;
            float halfWidth = halfHeight * aspect;
            return new Vector3(
                (local.x / halfWidth + 1f) * 0.5f * Screen.width,
                (local.y / halfHeight + 1f) * 0.5f * Screen.height,
                local.z);
        }

        // Sends OnMouseDown, on the frame the left button goes down, to the scripts of the
        // nearest collider under the pointer (or of its rigidbody's object), as seen by the main
        // camera.
        static void SendMouseEvents()
        {
            if (!Input.GetMouseButtonDown(0))
            {
                return;
            }
            Camera cam = main;
            if (cam == null)
            {
                return;
            }
            Vector3 p = cam.ScreenToWorldPoint(Input.mousePosition);
            Collider2D hit = null;
            float nearest = float.PositiveInfinity;
            foreach (Collider2D c in Physics2D.OverlapPointAll(p))
            {
                float depth = Vector3.Dot(c.transform.position - cam.transform.position, cam.transform.forward);
                if (depth >= 0f && depth < nearest)
                {
                    nearest = depth;
                    hit = c;
                }
            }
            if (hit == null)
            {
                return;
            }
            Rigidbody2D body = hit.attachedRigidbody;
            GameObject target = body != null ? body.gameObject : hit.gameObject;
            foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
            {
                if (mb)
                {
                    Messages.Send(mb, "OnMouseDown", null);
                }
            }
        }
    }
}
