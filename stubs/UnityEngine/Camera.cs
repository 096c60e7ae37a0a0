// Stand-in for the Unity engine's Camera: an orthographic camera over the 640 x 960 screen.

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindAll(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        /// <summary>Screen pixels (origin bottom left) to world units, for an orthographic camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 camera = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            float x = camera.x + (position.x / Screen.width * 2f - 1f) * halfWidth;
            float y = camera.y + (position.y / Screen.height * 2f - 1f) * halfHeight;
            return new Vector3(x, y, camera.z + position.z);
        }
    }
}
