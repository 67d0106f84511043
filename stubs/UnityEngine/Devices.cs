// Stand-ins for Unity's input and physics: Input (mouse and keys), KeyCode, Camera, Ray,
// RaycastHit, Collider and Physics.Raycast. They are devices here: the host presses a key or the
// mouse for one frame and says which object lies under the pointer, and no more.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static int keyFrame = -1;
        private static int mouseButton = -1;
        private static int mouseFrame = -1;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>Host: the key is down during the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            if (keyFrame != Time.frameCount + 1) keys.Clear();
            keys.Add(key);
            keyFrame = Time.frameCount + 1;
        }

        /// <summary>Host: the button goes down at the position during the next frame only, over the
        /// object given (null: over nothing that Physics.Raycast can hit).</summary>
        public static void PressMouse(int button, Vector3 position, GameObject underPointer)
        {
            mouseButton = button;
            mouseFrame = Time.frameCount + 1;
            mousePosition = position;
            Physics.underPointer = underPointer;
        }

        public static bool GetKeyDown(KeyCode key) { return keyFrame == Time.frameCount && keys.Contains(key); }

        public static bool GetMouseButtonDown(int button) { return mouseFrame == Time.frameCount && mouseButton == button; }
    }

    public struct Ray { }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider { }

    public class Camera : Behaviour
    {
        /// <summary>A ray from the screen point into the scene; Physics.Raycast needs no more of it.</summary>
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(); }
    }

    public static class Physics
    {
        internal static GameObject underPointer;

        /// <summary>Hits the collider of the object the host put under the pointer, when that object
        /// is active and has one.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            if (underPointer == null || !underPointer.activeInHierarchy) return false;
            hitInfo.collider = underPointer.GetComponent<Collider>();
            return hitInfo.collider != null;
        }
    }
}
