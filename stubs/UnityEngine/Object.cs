// Stand-in for the Unity engine's object model (not a rebuild of Unity): only what src/, example/
// and tests/ call, written from those callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Object {
        public virtual string name { get; set; }

        /// <summary>
        /// Only null converts to false here; in Unity a destroyed object also converts to false and
        /// equals null, which never happens in this stub.
        /// </summary>
        public static implicit operator bool(Object theObject) {
            return !ReferenceEquals(theObject, null);
        }

        public static bool operator ==(Object theLeft, Object theRight) {
            return ReferenceEquals(theLeft, theRight);
        }

        public static bool operator !=(Object theLeft, Object theRight) {
            return !ReferenceEquals(theLeft, theRight);
        }

        public override bool Equals(object theOther) {
            return ReferenceEquals(this, theOther);
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        /// <summary>Clones the object, its components and its children; lifecycle state is not copied.</summary>
        public static GameObject Instantiate(GameObject theOriginal) {
            var theClone = theOriginal.Clone(theOriginal.name + "(Clone)");
            EngineLoop.Activate(theClone);
            return theClone;
        }
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> itsComponents = new List<Component>();
        private bool isSelfActive = true;

        public GameObject(string theName) {
            name = theName;
            transform = new Transform();
            transform.gameObject = this;
            EngineLoop.itsObjects.Add(this);
        }

        public bool activeSelf => isSelfActive;

        public bool activeInHierarchy => isSelfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool theValue) {
            var wasActive = activeInHierarchy;
            isSelfActive = theValue;
            if(wasActive != activeInHierarchy) {
                if(theValue) {
                    EngineLoop.Activate(this);
                } else {
                    EngineLoop.Deactivate();
                }
            }
        }

        /// <summary>A RectTransform replaces the Transform; add it before the object gets a parent.</summary>
        public T AddComponent<T>() where T : Component, new() {
            var theComponent = new T();
            theComponent.gameObject = this;
            if(theComponent is Transform theTransform) {
                transform = theTransform;
            } else {
                itsComponents.Add(theComponent);
                if(theComponent is MonoBehaviour theBehaviour && activeInHierarchy) {
                    EngineLoop.Enable(theBehaviour);
                }
            }
            return theComponent;
        }

        public T GetComponent<T>() where T : Component {
            if(transform is T theTransform) {
                return theTransform;
            }
            foreach(var theComponent in itsComponents) {
                if(theComponent is T theResult) {
                    return theResult;
                }
            }
            return null;
        }

        internal GameObject Clone(string theName) {
            var theClone = new GameObject(theName) { tag = tag, isSelfActive = isSelfActive };
            theClone.transform.localPosition = transform.localPosition;
            foreach(var theComponent in itsComponents) {
                var theCopy = theComponent.Copy();
                theCopy.gameObject = theClone;
                if(theCopy is MonoBehaviour theBehaviour) {
                    theBehaviour.isAwoken = false;
                    theBehaviour.isStarted = false;
                }
                theClone.itsComponents.Add(theCopy);
            }
            foreach(var theChild in transform.itsChildren) {
                theChild.gameObject.Clone(theChild.name).transform.parent = theClone.transform;
            }
            return theClone;
        }
    }

    public class Component : Object {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public override string name {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() where T : Component {
            return gameObject.GetComponent<T>();
        }

        public void SendMessage(string theMethodName, SendMessageOptions theOptions) {
            SendMessage(theMethodName, null, theOptions);
        }

        /// <summary>Calls the method of that name on every MonoBehaviour of this GameObject.</summary>
        public void SendMessage(string theMethodName, object theValue, SendMessageOptions theOptions) {
            // theOptions is ignored, so a message that no component handles passes silently even
            // with RequireReceiver, where Unity reports an error.
            foreach(var theComponent in gameObject.itsComponents.ToArray()) {
                if(theComponent is MonoBehaviour) {
                    EngineLoop.Call(theComponent, theMethodName, theValue);
                }
            }
        }

        internal Component Copy() {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component {
        public Vector3 localPosition;
        internal List<Transform> itsChildren = new List<Transform>();
        private Transform itsParent;

        public Transform parent {
            get => itsParent;
            set {
                // The setter keeps localPosition unchanged, so the world position moves with the
                // new parent, whereas Unity's parent setter keeps the world position.
                itsParent?.itsChildren.Remove(this);
                itsParent = value;
                itsParent?.itsChildren.Add(this);
            }
        }

        /// <summary>
        /// Each parent adds only its localPosition; Unity's position also applies every parent's
        /// rotation and scale.
        /// </summary>
        public Vector3 position => itsParent == null ? localPosition : itsParent.position + localPosition;

        public Transform Find(string theName) {
            // Matches the name of a direct child only; Unity's Transform.Find also accepts a path
            // such as "a/b".
            return itsChildren.Find(theChild => theChild.name == theName);
        }
    }

    public class RectTransform : Transform {
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool isAwoken;
        internal bool isStarted;

        /// <summary>Runs the IEnumerator method of that name, private ones too, up to its first yield.</summary>
        public void StartCoroutine(string theMethodName) {
            EngineLoop.StartCoroutine(this, (IEnumerator)EngineLoop.Call(this, theMethodName, null));
        }

        public static void print(object theMessage) {
            Console.WriteLine(theMessage);
        }
    }
}
