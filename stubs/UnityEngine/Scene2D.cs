// Stand-in for the Unity engine's cameras, sprites, 2D physics, audio devices and assets (not a rebuild
// of Unity): nothing is drawn; the audio source prints a line for each sound it starts or stops.
using System;

namespace UnityEngine {
    /// <summary>An orthographic camera at its transform's position; rect is its part of the window.</summary>
    public class Camera : Behaviour {
        public Rect rect = new Rect(0, 0, 1, 1);
        public float depth;
        public float orthographicSize = 5;

        /// <summary>The active camera tagged "MainCamera".</summary>
        public static Camera main {
            get {
                // Checks only the tag and whether the object is active; Unity's Camera.main also
                // requires the Camera component itself to be enabled.
                var theObject = EngineLoop.itsObjects.Find(theItem => theItem.tag == "MainCamera" && theItem.activeInHierarchy);
                return theObject?.GetComponent<Camera>();
            }
        }

        private float itsHalfWidth => orthographicSize * rect.width * Screen.width / (rect.height * Screen.height);

        public Vector3 ScreenToViewportPoint(Vector3 thePoint) {
            return new Vector3((thePoint.x / Screen.width - rect.x) / rect.width, (thePoint.y / Screen.height - rect.y) / rect.height, thePoint.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 thePoint) {
            var theViewport = ScreenToViewportPoint(thePoint);
            var theCenter = transform.position;
            return new Vector3(theCenter.x + (theViewport.x * 2 - 1) * itsHalfWidth, theCenter.y + (theViewport.y * 2 - 1) * orthographicSize, theCenter.z + thePoint.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 thePoint) {
            var theCenter = transform.position;
            var theViewportX = (thePoint.x - theCenter.x) / itsHalfWidth / 2 + 0.5f;
            var theViewportY = (thePoint.y - theCenter.y) / orthographicSize / 2 + 0.5f;
            return new Vector3((theViewportX * rect.width + rect.x) * Screen.width, (theViewportY * rect.height + rect.y) * Screen.height, thePoint.z - theCenter.z);
        }
    }

    public class SpriteRenderer : Behaviour {
        public Sprite sprite;
    }

    public class Sprite : Object {
    }

    public class Collider2D : Behaviour {
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D {
        public Collider2D collider;
    }

    public static class Physics2D {
        /// <summary>A point test at theOrigin against the boxes of active colliders; theDirection is not used.</summary>
        public static RaycastHit2D Raycast(Vector2 theOrigin, Vector2 theDirection) {
            foreach(var theObject in EngineLoop.itsObjects) {
                var theBox = theObject.GetComponent<BoxCollider2D>();
                if(theBox && theBox.enabled && theObject.activeInHierarchy) {
                    var theCenter = theObject.transform.position;
                    // The box is an unrotated, unscaled size centred on the object's position,
                    // unlike Unity, whose collider also follows the transform's rotation and
                    // scale.
                    if(Math.Abs(theOrigin.x - theCenter.x) < theBox.size.x / 2 && Math.Abs(theOrigin.y - theCenter.y) < theBox.size.y / 2) {
                        return new RaycastHit2D { collider = theBox };
                    }
                }
            }
            return new RaycastHit2D();
        }
    }

    public class AudioSource : Behaviour {
        public float volume = 1;
        public AudioClip clip;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
            Print("play " + clip.name, volume);
        }

        public void Stop() {
            if(isPlaying) {
                isPlaying = false;
                Print("stop " + clip.name, volume);
            }
        }

        public void PlayOneShot(AudioClip theClip, float theVolumeScale) {
            Print("play " + theClip.name, volume * theVolumeScale);
        }

        private static void Print(string theWhat, float theVolume) {
            Console.WriteLine("[sound] " + theWhat + " volume " + theVolume.ToString("0.00") + " (listener " + AudioListener.volume.ToString("0.000") + ")");
        }
    }

    public static class AudioListener {
        public static float volume = 1;
    }

    public class AudioClip : Object {
    }

    public class TextAsset : Object {
        public string text;

        public TextAsset(string theText) {
            text = theText;
        }
    }
}
