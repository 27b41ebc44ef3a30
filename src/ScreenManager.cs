/*
 * Keeps a base resolution and its reduced whole-number ratio in static fields, polls the window
 * size in a coroutine, and on each change recomputes how far the current aspect ratio departs from
 * the base, passing that scale to every ScreenManagerCamera. A counter bumped once a burst of size
 * changes has settled lets other scripts refresh on that signal. Static helpers set windowed,
 * full-screen and fitted resolutions built from whole multiples of the reduced ratio.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 画面のサイズ、比率、に対応する。主に画面が広い場合のため。
/// </summary>
public class ScreenManager : MonoBehaviour{
    public Vector2Int itsStandardSize;
    /// <summary>
    /// Current aspect divided by base aspect: above 1 the window is wider than the base, below 1
    /// taller, exactly 1 a match.
    /// </summary>
    private static float itsAspectScale;
    private static int itsBaseWidth;
    private static int itsBaseHeight;
    private static int itsUnitWidth;
    private static int itsUnitHeight;
    private static int itsCurrentWidth;
    private static int itsCurrentHeight;
    private static int itsCheckCount;
    private Camera itsCamera;
    private float itsCurrentAspect;
    private float itsBaseAspect;
    //================================================================================
    //■初期化
    //================================================================================
    void Awake(){
        itsCamera = GetComponent<Camera>();
        itsBaseWidth = itsStandardSize.x;
        itsBaseHeight = itsStandardSize.y;
        // The factor of 90 appears in both aspect values and cancels in their ratio.
        itsBaseAspect = 90f * itsBaseWidth / itsBaseHeight;
        // Reduces the base size to its smallest whole ratio, e.g. 1920x1080 has divisor 120 and
        // unit 16x9.
        var theGcm = GCM(itsBaseHeight, itsBaseWidth);
        itsUnitWidth = itsBaseWidth / theGcm;
        itsUnitHeight = itsBaseHeight / theGcm;
        itsCurrentWidth = itsStandardSize.x;
        itsCurrentHeight = itsStandardSize.y;
        SetupAspect();
    }
    //================================================================================
    //■メイン処理
    //================================================================================
    IEnumerator Start(){
        var theCheckInterval = 0.1f;
        var theCheckTime = float.PositiveInfinity;
        // Puts this camera below the main camera in depth so it renders first and the main camera
        // draws over it.
        if(Camera.main.depth <= itsCamera.depth) {
            itsCamera.depth = Camera.main.depth -1;
            if(Application.isEditor) {
                print("ScreenManager: Depth adjusted.");
            }
        }
        if(Screen.width < itsBaseWidth /2 || Screen.height < itsBaseHeight /2) {
            ResetWindow();
        }
        while(true){
            if(itsCurrentWidth != Screen.width
                || itsCurrentHeight != Screen.height)
            {
                itsCurrentWidth = Screen.width;
                itsCurrentHeight = Screen.height;
                SetupAspect();
                ScreenManagerCamera.ChangeAllAspect(itsAspectScale);
                // While the size keeps changing, polling runs every 0.05 s and the settle deadline
                // moves to 0.5 s ahead; once 0.5 s passes with no change, the count rises by one
                // and polling returns to 0.1 s.
                theCheckInterval = 0.05f;
                theCheckTime = Time.time + 0.5f;
            } else if(theCheckTime < Time.time) {
                ++itsCheckCount;
                theCheckInterval = 0.1f;
                theCheckTime = float.PositiveInfinity;
            }
            yield return new WaitForSeconds(theCheckInterval);
        }
    }
    //================================================================================
    //■メイン処理
    //================================================================================
    private void SetupAspect(){
        itsCurrentAspect = 90f * itsCurrentWidth / itsCurrentHeight;
        // E.g. base 1920x1080 and a 2560x1080 window give 2.37 / 1.78, a scale of about 1.33; this
        // camera is enabled only while the scale differs from 1.
        itsAspectScale = itsCurrentAspect / itsBaseAspect;
        if(itsAspectScale == 1) {
            if(itsCamera) {
                itsCamera.enabled = false;
            }
        } else {
            if(itsCamera) {
                itsCamera.enabled = true;
            }
        }
    }
    //================================================================================
    //■以下外部参照
    //================================================================================
    public static int RefCheckCount() {
        return itsCheckCount;
    }

    public static float GetAspectScale() {
        return itsAspectScale;
    }

    public static Vector2Int GetCurrentSize() {
        return new Vector2Int(itsCurrentWidth, itsCurrentHeight);
    }

    public static bool RefFullScreen() {
        return Screen.fullScreen;
    }
    
    public static void FullScreenWindow(int theFitScale = 0) {
        // A fit scale of -1 uses the monitor's resolution and 0 the base size; any other value
        // builds a size from the unit ratio.
        if(theFitScale == -1) {
            var theWidth = Screen.currentResolution.width;
            var theHeight = Screen.currentResolution.height;
            Screen.SetResolution(theWidth, theHeight, true);
            return;
        } else if(theFitScale == 0) {
            Screen.SetResolution(itsBaseWidth, itsBaseHeight, true);
            return;
        }
        var theScreenWidth = Screen.currentResolution.width;
        var theScreenHeight = Screen.currentResolution.height;
        int theRate;
        // On a wider monitor the height limits the size, else the width does; e.g. a 1920x1200
        // monitor (not wider than 16:9) with a 16x9 unit gives rate 120, i.e. 1920x1080, with fit
        // scale 1.
        if(1 < (1f * theScreenWidth / theScreenHeight) / (1f * itsBaseWidth / itsBaseHeight)) {
            // Integer division floors the rate to a multiple of the fit scale, e.g. 1080 / 9 = 120
            // with fit scale 7 becomes 17 * 7 = 119, giving 1904x1071.
            theRate = theScreenHeight / itsUnitHeight / theFitScale * theFitScale;
        } else {
            theRate = theScreenWidth / itsUnitWidth / theFitScale * theFitScale;
        }
        Screen.SetResolution(itsUnitWidth * theRate, itsUnitHeight *theRate, true);
    }

    public static void ResizeWindow(Vector2Int theValue) {
        Screen.SetResolution(theValue.x, theValue.y, false);
    }

    public static void ResetWindow() {
        Screen.SetResolution(itsBaseWidth, itsBaseHeight, false);
    }

    /// <summary>フルスクリーンできる大きさに画面表示を変える。
    /// 　theFitScaleの倍数にすることでゲーム画面の描写を整えられる。</summary>
    public static void FitWindow(int theFitScale = 1) {
        if(itsAspectScale != 1 || 1 < theFitScale) {
            // Sizes from the dimension that limits the base ratio, e.g. a 2560x1080 window with a
            // 16x9 unit gives 1080 / 9 = 120, i.e. 1920x1080, keeping the full-screen state.
            var theBufferRate = 1 < itsAspectScale ? itsCurrentHeight / itsUnitHeight : itsCurrentWidth / itsUnitWidth;
            theBufferRate = theBufferRate / theFitScale * theFitScale;
            Screen.SetResolution(itsUnitWidth * theBufferRate, itsUnitHeight * theBufferRate, Screen.fullScreen);
        }
    }

    public static bool GetFitState(int theFitScale) {
        var theResult = true;
        if(itsAspectScale != 1) {
            theResult = false;
        } else if(1 < theFitScale) {
            // With a matching ratio, the size still counts as unfitted when either dimension is
            // not divisible by the fit scale.
            if(0 < itsCurrentWidth % theFitScale || 0 < itsCurrentHeight % theFitScale) {
                theResult = false;
            }
        }
        return theResult;
    }
    //================================================================================
    //■以下内部利用
    //================================================================================
    private static int GCM(int theValue1, int theValue2) {
        var theResult = 0;
        // Euclid's algorithm: e.g. (1080, 1920) recurses through (840, 1080), (240, 840) and (120,
        // 240) and returns 120. Both inputs must be positive, because the smaller one is used as a
        // divisor.
        if(theValue2 < theValue1) {
            var theBuffer = theValue1;
            theValue1 = theValue2;
            theValue2 = theBuffer;
        }
        var theRemainder = theValue2 % theValue1;
        if(0 < theRemainder) {
            theResult = GCM(theRemainder, theValue1);
        } else {
            theResult = theValue1;
        }
        return theResult;
    }
}
