/*
 * Keeps a static list of cameras and fits each one's viewport rect into the centred area that
 * matches the base aspect ratio, leaving bars at the sides or at top and bottom; ScreenManager
 * pushes each new scale through ChangeAllAspect.
 */
using UnityEngine;

public class ScreenManagerCamera : MonoBehaviour {
    /// <summary>
    /// Fixed capacity of 10; an 11th live camera throws in Awake. Each instance removes itself in
    /// OnDestroy.
    /// </summary>
    static private ScreenManagerCamera[] itsInstances = new ScreenManagerCamera[10];
    static private int itsInstanceCount = 0;

    private Camera itsCamera;
    private Rect itsCameraRect;
    private Rect itsBaseRect;
    private float itsAspectScale;

    void Awake() {
        itsInstances[itsInstanceCount] = this;
        ++itsInstanceCount;
        itsCamera = GetComponent<Camera>();
        itsCameraRect = itsCamera.rect;
        itsBaseRect = itsCameraRect;
    }

    void OnDestroy() {
        for(int i=0; i< itsInstanceCount; ++i) {
            if(itsInstances[i] == this) {
                --itsInstanceCount;
                // Swap-remove: the last entry fills the freed slot, so live entries stay packed in
                // the first itsInstanceCount slots, though their order changes.
                itsInstances[i] = itsInstances[itsInstanceCount];
                itsInstances[itsInstanceCount] = null;
                break;
            }
        }
    }

    void Start() {
        // Reads the scale ScreenManager set in its Awake, so the rect is right before any resize
        // is detected.
        itsAspectScale = ScreenManager.GetAspectScale();
        ChangeAspect (itsAspectScale);
    }

    public void ChangeRect(Rect theValue) {
        itsBaseRect = theValue;
        ChangeAspect(itsAspectScale);
    }

    public static void ChangeAllAspect(float theScale) {
        if(0 < itsInstanceCount) {
            for(int i=0; i< itsInstanceCount; ++i) {
                itsInstances[i].ChangeAspect(theScale);
            }
        }
    }
    private void ChangeAspect(float theScale) {
        itsAspectScale = theScale;
        if(itsAspectScale == 1) {
            itsCameraRect = itsBaseRect;
        } else {
            // A wider window shrinks the width to 1/scale and centres it, e.g. scale 1.33 gives
            // width 0.75 at x 0.125; a taller window does the same with the height.
            if(1 < itsAspectScale) {
                itsCameraRect.y = 0;
                itsCameraRect.height = 1;
                itsCameraRect.width = 1 / itsAspectScale;
                itsCameraRect.x = (1 - itsCameraRect.width) /2;
            } else {
                itsCameraRect.x = 0;
                itsCameraRect.width = 1;
                itsCameraRect.height = itsAspectScale;
                itsCameraRect.y = (1 - itsCameraRect.height) /2;
            }
            // A partial base rect is mapped into that area, e.g. base (0, 0, 0.5, 1) at scale 1.33
            // yields x 0.125 and width 0.375.
            if(itsBaseRect != new Rect(0, 0, 1, 1)) {
                itsCameraRect.x += itsBaseRect.x * itsCameraRect.width;
                itsCameraRect.y += itsBaseRect.y * itsCameraRect.height;
                itsCameraRect.width *= itsBaseRect.width;
                itsCameraRect.height *= itsBaseRect.height;
            }
        }
        itsCamera.rect = itsCameraRect;
    }
}
