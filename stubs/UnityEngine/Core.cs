// Stand-in for the Unity engine's core types and devices (not a rebuild of Unity): time, mouse,
// window, cursor, application, saved settings and math, as src/, example/ and tests/ call them.
// The host sets the mouse, the monitor's resolution and the window's size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public static class Time {
        public static float time;
        /// <summary>
        /// Fixed at 1/60 s in this stub; Unity's deltaTime is the measured length of the last
        /// frame.
        /// </summary>
        public static float deltaTime => 1 / 60f;
    }

    public static class Input {
        public static Vector3 mousePosition;
        private static bool[] isHeld = new bool[3];
        private static bool[] isHeldBefore = new bool[3];
        private static bool[] isDown = new bool[3];

        public static bool GetMouseButton(int theButton) {
            return isHeld[theButton];
        }

        /// <summary>True only in the first frame the button is held.</summary>
        public static bool GetMouseButtonDown(int theButton) {
            return isDown[theButton];
        }

        /// <summary>The host presses (true) or releases (false) a button; frames see it from the next one on.</summary>
        public static void SetMouseButton(int theButton, bool theValue) {
            isHeld[theButton] = theValue;
        }

        internal static void NextFrame() {
            for(var i = 0; i < isHeld.Length; ++i) {
                isDown[i] = isHeld[i] && !isHeldBefore[i];
                isHeldBefore[i] = isHeld[i];
            }
        }

        internal static void Reset() {
            mousePosition = new Vector3(0, 0, 0);
            isHeld = new bool[3];
            isHeldBefore = new bool[3];
            isDown = new bool[3];
        }
    }

    public static class Screen {
        public static int width = 1280;
        public static int height = 720;
        public static bool fullScreen;
        /// <summary>The monitor's resolution, set by the host.</summary>
        public static Resolution currentResolution = new Resolution { width = 1920, height = 1080 };

        /// <summary>Also what the host calls when the user resizes the window (not full screen).</summary>
        public static void SetResolution(int theWidth, int theHeight, bool isFullScreen) {
            // The new size takes effect at once here, while Unity applies it at the end of the
            // frame.
            width = theWidth;
            height = theHeight;
            fullScreen = isFullScreen;
        }
    }

    public struct Resolution {
        public int width;
        public int height;
    }

    public static class Cursor {
        public static bool visible = true;
    }

    public static class Application {
        /// <summary>Set by Quit; the host ends when it is set.</summary>
        public static bool isQuit;

        /// <summary>
        /// Always false in this stub.
        /// </summary>
        public static bool isEditor => false;

        public static void Quit() {
            // Only sets a flag here; in a Unity player Quit ends the application.
            isQuit = true;
        }
    }

    /// <summary>Kept in a small key=value file beside the executable, so settings last from one start to the next.</summary>
    public static class PlayerPrefs {
        private static readonly string itsPath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static Dictionary<string, int> itsValues = File.Exists(itsPath)
            ? File.ReadAllLines(itsPath).Select(theLine => theLine.Split('=')).ToDictionary(theParts => theParts[0], theParts => int.Parse(theParts[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string theKey, int theDefault) {
            return itsValues.TryGetValue(theKey, out var theValue) ? theValue : theDefault;
        }

        public static void SetInt(string theKey, int theValue) {
            // Each SetInt writes the whole file at once here, where Unity writes to disk on
            // PlayerPrefs.Save or on quit.
            itsValues[theKey] = theValue;
            Save();
        }

        public static void DeleteAll() {
            itsValues.Clear();
            Save();
        }

        private static void Save() {
            File.WriteAllLines(itsPath, itsValues.Select(thePair => thePair.Key + "=" + thePair.Value));
        }
    }

    public static class Mathf {
        public static int Clamp(int theValue, int theMin, int theMax) {
            return theValue < theMin ? theMin : theMax < theValue ? theMax : theValue;
        }

        public static float Clamp01(float theValue) {
            return theValue < 0 ? 0 : 1 < theValue ? 1 : theValue;
        }

        public static float Log(float theValue, float theBase) {
            return (float)Math.Log(theValue, theBase);
        }

        public static float Pow(float theValue, float thePower) {
            return (float)Math.Pow(theValue, thePower);
        }

        /// <summary>Halves round to the even number, as Unity does.</summary>
        public static int RoundToInt(float theValue) {
            return (int)Math.Round(theValue);
        }
    }

    public static class Random {
        private static System.Random itsRandom = new System.Random();

        /// <summary>theMin inclusive, theMax exclusive.</summary>
        public static int Range(int theMin, int theMax) {
            return itsRandom.Next(theMin, theMax);
        }
    }

    public struct Vector2 {
        public float x;
        public float y;

        public Vector2(float theX, float theY) {
            x = theX;
            y = theY;
        }

        public static Vector2 zero => new Vector2(0, 0);

        public static implicit operator Vector2(Vector3 theValue) {
            return new Vector2(theValue.x, theValue.y);
        }
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float theX, float theY, float theZ) {
            x = theX;
            y = theY;
            z = theZ;
        }

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 theLeft, Vector3 theRight) {
            return new Vector3(theLeft.x + theRight.x, theLeft.y + theRight.y, theLeft.z + theRight.z);
        }

        public static Vector3 operator -(Vector3 theLeft, Vector3 theRight) {
            return new Vector3(theLeft.x - theRight.x, theLeft.y - theRight.y, theLeft.z - theRight.z);
        }
    }

    public struct Vector2Int {
        public int x;
        public int y;

        public Vector2Int(int theX, int theY) {
            x = theX;
            y = theY;
        }

        public int this[int theIndex] => theIndex == 0 ? x : y;

        public static bool operator ==(Vector2Int theLeft, Vector2Int theRight) {
            return theLeft.x == theRight.x && theLeft.y == theRight.y;
        }

        public static bool operator !=(Vector2Int theLeft, Vector2Int theRight) {
            return !(theLeft == theRight);
        }

        public override bool Equals(object theOther) {
            return theOther is Vector2Int theValue && this == theValue;
        }

        public override int GetHashCode() {
            return HashCode.Combine(x, y);
        }
    }

    public struct Rect {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float theX, float theY, float theWidth, float theHeight) {
            x = theX;
            y = theY;
            width = theWidth;
            height = theHeight;
        }

        public bool Contains(Vector2 thePoint) {
            return x <= thePoint.x && thePoint.x < x + width && y <= thePoint.y && thePoint.y < y + height;
        }

        public static bool operator ==(Rect theLeft, Rect theRight) {
            return theLeft.x == theRight.x && theLeft.y == theRight.y && theLeft.width == theRight.width && theLeft.height == theRight.height;
        }

        public static bool operator !=(Rect theLeft, Rect theRight) {
            return !(theLeft == theRight);
        }

        public override bool Equals(object theOther) {
            return theOther is Rect theValue && this == theValue;
        }

        public override int GetHashCode() {
            return HashCode.Combine(x, y, width, height);
        }
    }

    public struct Color {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float theR, float theG, float theB, float theA) {
            r = theR;
            g = theG;
            b = theB;
            a = theA;
        }
    }

    public enum SendMessageOptions {
        RequireReceiver,
        DontRequireReceiver
    }

    public class WaitForSeconds {
        internal float itsSeconds;

        public WaitForSeconds(float theSeconds) {
            itsSeconds = theSeconds;
        }
    }
}
