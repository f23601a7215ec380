// Stand-in for Lean Touch (Lean.Touch): only GetCamera, which hands back the main camera.
using UnityEngine;

namespace Lean.Touch
{
    public class LeanTouch : MonoBehaviour
    {
        public static Camera GetCamera(ref Camera camera, GameObject gameObject = null)
        {
            if (camera == null)
            {
                camera = Camera.main;
            }
            return camera;
        }
    }
}
