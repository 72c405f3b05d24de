// Stand-in for Unity's Camera and Screen: a camera that looks straight down on a 1920x1080 screen.
// Pixel (sx, sy) is world x = cam.x + (sx - 960)·k, z = cam.z + (sy - 540)·k with
// k = orthographicSize / 540, whatever the camera's rotation, fieldOfView or `orthographic`;
// the screen point's z is the depth below the camera. A camera the host marks `facesForward` (the
// old skill tree editor's, over the x-y plane) looks along +z instead: pixel (sx, sy) is world
// x, y, and z is the depth in front of it. Nothing is drawn; no viewports, no culling.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public class Camera : Behaviour
    {
        // Every camera made, in creation order; Camera.main looks through them at each read.
        private static readonly List<Camera> all = new List<Camera>();

        public Camera() { all.Add(this); }

        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public float fieldOfView { get; set; } = 60f;
        internal bool facesForward;

        /// <summary>The first enabled camera on an active scene object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                foreach (Camera c in all)
                    if (c.owner != null && !c.owner.isPrefab && c.enabled && c.owner.activeInHierarchy && c.owner.tag == "MainCamera") return c;
                return null;
            }
        }

        private float Scale { get { return orthographicSize / (Screen.height / 2f); } }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 cam = transform.position;
            if (facesForward) return new Ray(new Vector3(WorldX(pos.x), WorldY(pos.y), cam.z), new Vector3(0f, 0f, 1f));
            return new Ray(new Vector3(WorldX(pos.x), cam.y, WorldZ(pos.y)), new Vector3(0f, -1f, 0f));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            if (facesForward) return new Vector3(WorldX(position.x), WorldY(position.y), transform.position.z + position.z);
            return new Vector3(WorldX(position.x), transform.position.y - position.z, WorldZ(position.y));
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float k = Scale;
            if (facesForward) return new Vector3(Screen.width / 2f + (position.x - cam.x) / k, Screen.height / 2f + (position.y - cam.y) / k, position.z - cam.z);
            return new Vector3(Screen.width / 2f + (position.x - cam.x) / k, Screen.height / 2f + (position.z - cam.z) / k, cam.y - position.y);
        }

        private float WorldX(float sx) { return transform.position.x + (sx - Screen.width / 2f) * Scale; }
        private float WorldZ(float sy) { return transform.position.z + (sy - Screen.height / 2f) * Scale; }
        private float WorldY(float sy) { return transform.position.y + (sy - Screen.height / 2f) * Scale; }
    }
}
