// Stand-in for Unity's UI and events (not a rebuild of Unity): nothing is drawn; the host presses
// buttons, picks dropdown entries and drags sliders by setting their values.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
    public class UnityEvent {
        private Action itsListeners;

        public void AddListener(Action theListener) {
            itsListeners += theListener;
        }

        public void Invoke() {
            itsListeners?.Invoke();
        }
    }

    public class UnityEvent<T> {
        private Action<T> itsListeners;

        public void AddListener(Action<T> theListener) {
            itsListeners += theListener;
        }

        public void Invoke(T theValue) {
            itsListeners?.Invoke(theValue);
        }
    }
}

namespace UnityEngine.UI {
    public class Text : Component {
        public string text = "";
        public Color color;
    }

    public class Image : Component {
    }

    public class Selectable : Component {
        public bool interactable = true;
    }

    public class Button : Selectable {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable {
        public float minValue;
        public float maxValue = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        private float itsValue;

        /// <summary>Fires onValueChanged when the clamped value changes.</summary>
        public float value {
            get => itsValue;
            set {
                var theValue = Math.Clamp(value, minValue, maxValue);
                if(theValue != itsValue) {
                    itsValue = theValue;
                    onValueChanged.Invoke(theValue);
                }
            }
        }

        public void SetValueWithoutNotify(float theValue) {
            itsValue = Math.Clamp(theValue, minValue, maxValue);
        }
    }

    public class Dropdown : Selectable {
        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        private int itsValue;

        public class OptionData {
            public string text;
        }

        /// <summary>Fires onValueChanged when the value changes.</summary>
        public int value {
            get => itsValue;
            set {
                // Any int is stored as given; Unity's Dropdown clamps the value into the range of
                // its options and ignores the set when there are none.
                if(value != itsValue) {
                    itsValue = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void SetValueWithoutNotify(int theValue) {
            itsValue = theValue;
        }

        public void ClearOptions() {
            options.Clear();
        }

        public void AddOptions(List<string> theTexts) {
            foreach(var theText in theTexts) {
                options.Add(new OptionData { text = theText });
            }
        }
    }
}
