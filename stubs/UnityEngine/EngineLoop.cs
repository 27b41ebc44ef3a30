// Stand-in for the Unity engine's player loop (not a rebuild of Unity): the host (example/, tests/)
// builds a scene in code, calls Play once every field is set, runs frames of a fixed 1/60 s, and
// unloads the scene to load it afresh.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public static class EngineLoop {
        internal static List<GameObject> itsObjects = new List<GameObject>();
        private static List<Routine> itsRoutines = new List<Routine>();
        private static Dictionary<(Type, string), MethodInfo> itsMethods = new Dictionary<(Type, string), MethodInfo>();
        private static bool isPlaying;
        private static int itsFrame;

        private class Routine {
            public MonoBehaviour itsOwner;
            public IEnumerator itsEnumerator;
            public float itsWakeTime;
            public int itsFrame;
            public bool isDone;
        }

        /// <summary>Begins play: Awake then OnEnable for each active object.</summary>
        public static void Play() {
            isPlaying = true;
            foreach(var theObject in itsObjects.ToArray()) {
                if(theObject.transform.parent == null) {
                    Activate(theObject);
                }
            }
        }

        public static void RunSeconds(float theSeconds) {
            RunFrames(Mathf.RoundToInt(theSeconds * 60));
        }

        public static void RunFrames(int theCount) {
            for(var i = 0; i < theCount; ++i) {
                Frame();
            }
        }

        /// <summary>Calls OnDestroy on every behaviour, forgets every object and resets the engine's state.</summary>
        public static void Unload() {
            foreach(var theObject in itsObjects) {
                foreach(var theComponent in theObject.itsComponents) {
                    if(theComponent is MonoBehaviour) {
                        // Every behaviour gets OnDestroy here, even one whose object never became
                        // active; Unity calls it only for objects that were active.
                        Call(theComponent, "OnDestroy", null);
                    }
                }
            }
            itsObjects.Clear();
            itsRoutines.Clear();
            isPlaying = false;
            itsFrame = 0;
            Time.time = 0;
            Input.Reset();
            Screen.SetResolution(1280, 720, false);
            Screen.currentResolution = new Resolution { width = 1920, height = 1080 };
            Cursor.visible = true;
            Application.isQuit = false;
        }

        private static void Frame() {
            ++itsFrame;
            // The first frame has Time.time 0 and each frame adds exactly 1/60 s, with no real
            // time measured.
            Time.time = (itsFrame - 1) / 60f;
            Input.NextFrame();
            foreach(var theBehaviour in ActiveBehaviours()) {
                if(!theBehaviour.isStarted && theBehaviour.gameObject.activeInHierarchy) {
                    theBehaviour.isStarted = true;
                    // Start runs here for a disabled behaviour too, as long as its object is
                    // active; Unity waits until the behaviour is enabled.
                    if(Call(theBehaviour, "Start", null) is IEnumerator theRoutine) {
                        StartCoroutine(theBehaviour, theRoutine);
                    }
                }
            }
            foreach(var theBehaviour in ActiveBehaviours()) {
                if(theBehaviour.isStarted && theBehaviour.enabled && theBehaviour.gameObject.activeInHierarchy) {
                    Call(theBehaviour, "Update", null);
                }
            }
            foreach(var theRoutine in itsRoutines.ToArray()) {
                if(!theRoutine.isDone && theRoutine.itsFrame != itsFrame && theRoutine.itsWakeTime <= Time.time) {
                    Step(theRoutine);
                }
            }
            itsRoutines.RemoveAll(theRoutine => theRoutine.isDone);
        }

        private static List<MonoBehaviour> ActiveBehaviours() {
            var theResult = new List<MonoBehaviour>();
            foreach(var theObject in itsObjects) {
                if(theObject.activeInHierarchy) {
                    foreach(var theComponent in theObject.itsComponents) {
                        if(theComponent is MonoBehaviour theBehaviour) {
                            theResult.Add(theBehaviour);
                        }
                    }
                }
            }
            return theResult;
        }

        /// <summary>Awake (once) and OnEnable for every active behaviour at or under theRoot, once play has begun.</summary>
        internal static void Activate(GameObject theRoot) {
            if(!isPlaying) {
                return;
            }
            foreach(var theObject in itsObjects.ToArray()) {
                var theTransform = theObject.transform;
                while(theTransform != null && theTransform != theRoot.transform) {
                    theTransform = theTransform.parent;
                }
                if(theTransform != null && theObject.activeInHierarchy) {
                    foreach(var theComponent in theObject.itsComponents.ToArray()) {
                        if(theComponent is MonoBehaviour theBehaviour) {
                            Enable(theBehaviour);
                        }
                    }
                }
            }
        }

        internal static void Enable(MonoBehaviour theBehaviour) {
            if(!isPlaying) {
                return;
            }
            if(!theBehaviour.isAwoken) {
                theBehaviour.isAwoken = true;
                Call(theBehaviour, "Awake", null);
            }
            Call(theBehaviour, "OnEnable", null);
        }

        /// <summary>Stops the coroutines of every behaviour that is no longer active.</summary>
        internal static void Deactivate() {
            foreach(var theRoutine in itsRoutines) {
                if(!theRoutine.itsOwner.gameObject.activeInHierarchy) {
                    theRoutine.isDone = true;
                }
            }
        }

        internal static void StartCoroutine(MonoBehaviour theOwner, IEnumerator theEnumerator) {
            var theRoutine = new Routine { itsOwner = theOwner, itsEnumerator = theEnumerator };
            itsRoutines.Add(theRoutine);
            Step(theRoutine);
        }

        private static void Step(Routine theRoutine) {
            theRoutine.itsFrame = itsFrame;
            if(theRoutine.itsEnumerator.MoveNext()) {
                theRoutine.itsWakeTime = theRoutine.itsEnumerator.Current is WaitForSeconds theWait ? Time.time + theWait.itsSeconds : 0;
            } else {
                theRoutine.isDone = true;
            }
        }

        /// <summary>Calls a method of that name, private ones too, with theValue if it takes a parameter; absent methods are skipped.</summary>
        internal static object Call(object theTarget, string theName, object theValue) {
            var theKey = (theTarget.GetType(), theName);
            if(!itsMethods.TryGetValue(theKey, out var theMethod)) {
                theMethod = theTarget.GetType().GetMethod(theName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                itsMethods[theKey] = theMethod;
            }
            if(theMethod == null) {
                return null;
            }
            var theArguments = theMethod.GetParameters().Length == 0 ? null : new[] { theValue };
            // Exceptions reach the host unwrapped and stop the run, where Unity logs an exception
            // from a message and carries on.
            return theMethod.Invoke(theTarget, BindingFlags.DoNotWrapExceptions, null, theArguments, null);
        }
    }
}
