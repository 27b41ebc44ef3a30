/*
 * Shows a help canvas with four pages. MovePage disables the current page's button, moves a marker
 * under it and shows that page's text. OpenPage and ClosePage show and hide the parent canvas.
 * GameMasterController polls RefOpen to learn when help is closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpManager:MonoBehaviour {
    public Image itsHelpMarker;
    public Button[] itsPageButton=new Button[4];
    public Text itsHelpText;
    public TextAsset[] itsTextAsset=new TextAsset[4];
    private GameObject itsCanvas;
    private RectTransform itsMarkerTransform;
    private string[] itsHelpString=new string[4];
    private int itsPage=-1;
    private bool isOpen;

    public void MovePage(int theValue) {
        if(!itsMarkerTransform) {
            itsMarkerTransform=itsHelpMarker.GetComponent<RectTransform>();
        }
        if(theValue!=itsPage) {
            if(0<=itsPage) {
                // Re-enables the previous page's button; this is skipped on the first call, when
                // no page is set yet.
                itsPageButton[itsPage].interactable=true;
            }
            itsPage=theValue;
            // The marker x steps 90 per page: page 0 is at −200 and page 3 is at 70.
            itsMarkerTransform.localPosition=new Vector3(-200+itsPage*90,-210,0);
            itsPageButton[itsPage].interactable=false;
            if(itsHelpString[itsPage]==null) {
                // Each page's text is read from its asset once and then reused from the cache.
                itsHelpString[itsPage]=itsTextAsset[itsPage].text;
            }
            itsHelpText.text=itsHelpString[itsPage];
        }
    }

    public void OpenPage() {
        isOpen=true;
        if(!itsCanvas) {
            itsCanvas=transform.parent.gameObject;
        }
        if(itsPage<0) {
            MovePage(0);
        }
        itsCanvas.SetActive(true);
    }

    public void ClosePage() {
        itsCanvas.SetActive(false);
        isOpen=false;
    }

    public bool RefOpen() {
        return isOpen;
    }
}
