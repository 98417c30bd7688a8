// Stand-in for Unity's engine (UnityEngine.Camera): a view with a 60-degree field of view; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private const float fieldOfView = 60f;

        /// <summary>The first active camera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Object.FindObjectsOfType(typeof(Camera)))
                {
                    if (camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = (position.x / Screen.width * 2f - 1f) * tan * Screen.width / Screen.height;
            float y = (position.y / Screen.height * 2f - 1f) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }
    }
}
