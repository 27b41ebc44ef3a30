/*
 * Each time the result canvas is enabled, fades its ResultText in, holds it for one second, fades
 * it out and deactivates the canvas. GameMasterController can therefore show it again by
 * reactivating it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultCanvasAction:MonoBehaviour {
    private Text itsText;

    private void Awake() {
        itsText=transform.Find("ResultText").GetComponent<Text>();
    }

    private void OnEnable() {
        StartCoroutine("CanvasCloseSequence");
    }

    private IEnumerator CanvasCloseSequence() {
        float theAlpha=0;
        Color theColor=new Color(0f,0f,0.4f,0f);

        while(theAlpha<1) {
            theColor.a=theAlpha;
            itsText.color=theColor;
            yield return null;
            // At 5 per second the fade-in takes about 0.2 s; the fade-out at 3 per second takes
            // about 0.33 s.
            theAlpha+=5f*Time.deltaTime;
        }
        theAlpha=1;
        theColor.a=theAlpha;
        itsText.color=theColor;

        yield return new WaitForSeconds(1);

        while(0<theAlpha) {
            theColor.a=theAlpha;
            itsText.color=theColor;
            yield return null;
            theAlpha-=3f*Time.deltaTime;
        }
        theAlpha=0;
        theColor.a=theAlpha;
        itsText.color=theColor;
        gameObject.SetActive(false);
    }
}
