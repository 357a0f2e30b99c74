/*
 * Stages an animated hacking sequence as a series of steps. Each public GoTo method puts five
 * progress sliders, three file icons, a USB icon and its delete bar into one fixed state, then
 * starts coroutines that slide values toward the next step's starting values. Each step's start
 * values equal the previous step's targets (PC_Max goes 1 to 0.7, then 0.7 to 0.3, then 0.3 to 0),
 * so jumping straight to any step gives the same picture as arriving there in order. Every step
 * also rewinds or completes the UITweener on this GameObject and shows Before3dPanel. The last
 * step hides that panel and unlocks the parent PanelManager after 0.3 seconds.
 */
using UnityEngine;
using System.Collections;

public class HackingSequence_ep3: MonoBehaviour{

    public UISlider PC_Max;
    public UISlider Connector_1b;
    public UISlider Connector_2;
    public UISlider Connector_3;
    public UISlider Connector_5;
    public GameObject[] Files;
    public GameObject[] DeletingFiles;
    public GameObject[] FilesDeleted;
    public GameObject USB;
    public UISlider USB_Delete;
    public PanelContainer Before3dPanel;

    /// <summary>
    /// Tween on this same GameObject. The early steps rewind it and the last steps force it to its
    /// end. The GoTo methods refetch it when it is null because they can run before Start.
    /// </summary>
    UITweener  alphaBlend;

    void Start(){
        // set reference to the tweener - this should not be null
        alphaBlend = gameObject.GetComponent<UITweener>();
    }

    public void GoTo_21_01(){
        StopAllCoroutines();
        if(alphaBlend == null){
            alphaBlend = gameObject.GetComponent<UITweener>();
        }
        alphaBlend.ResetToBeginning ();

        PC_Max.value = 1;
        Connector_1b.value = 0;
        Connector_2.value = 1;
        Connector_3.value = 1;
        Connector_5.value = 0;
        SetFiles(0,0,0);
        USB.SetActive(false);
        USB_Delete.gameObject.SetActive(false);
        Before3dPanel.Show ();
    }

    public void GoTo_21_02(){
        StopAllCoroutines();
        if(alphaBlend == null){
            alphaBlend = gameObject.GetComponent<UITweener>();
        }
        alphaBlend.ResetToBeginning ();
        
        PC_Max.value = 1;
        // MoveSlider's third argument is a rate per second, so going from 1 to 0.7 at 0.4 per
        // second takes about 0.75 s.
        StartCoroutine(MoveSlider(PC_Max, 0.7f, 0.4f));
        Connector_1b.value = 0;
        Connector_2.value = 1;
        Connector_3.value = 1;
        Connector_5.value = 0;
        SetFiles(0,0,0);
        USB.SetActive(false);
        USB_Delete.gameObject.SetActive(false);
        Before3dPanel.Show ();
    }
    
    public void GoTo_21_03(){
        StopAllCoroutines();
        if(alphaBlend == null){
            alphaBlend = gameObject.GetComponent<UITweener>();
        }
        alphaBlend.ResetToBeginning ();
        
        PC_Max.value = 0.7f;
        StartCoroutine(MoveSlider(PC_Max, 0.3f, 0.4f));
        Connector_1b.value = 0;
        StartCoroutine(MoveSlider(Connector_1b, 0.2f, 0.2f));
        Connector_2.value = 1;
        Connector_3.value = 1;
        Connector_5.value = 0;
        SetFiles(0,0,0);
        USB.SetActive(false);
        USB_Delete.gameObject.SetActive(false);
        Before3dPanel.Show ();
    }
    
    public void GoTo_21_04(){
        StopAllCoroutines();
        if(alphaBlend == null){
            alphaBlend = gameObject.GetComponent<UITweener>();
        }
        alphaBlend.ResetToBeginning ();
        
        PC_Max.value = 0.3f;
        StartCoroutine(MoveSlider(PC_Max, 0f, 0.4f));
        Connector_1b.value = 0.2f;
        StartCoroutine(MoveSlider(Connector_1b, 0.4f, 0.2f));
        Connector_2.value = 1;
        Connector_3.value = 1;
        Connector_5.value = 0;
        // The first file enters the deleting state while the other two stay intact.
        SetFiles(1,0,0);
        USB.SetActive(false);
        USB_Delete.gameObject.SetActive(false);
        Before3dPanel.Show ();
    }

    public void GoTo_21_05(){
        StopAllCoroutines();
        if(alphaBlend == null){
            alphaBlend = gameObject.GetComponent<UITweener>();
        }
        alphaBlend.ResetToBeginning ();
        
        PC_Max.value = 0;
        Connector_1b.value = 0.4f;
        StartCoroutine(MoveSlider(Connector_1b, 0.6f, 0.2f));
        Connector_2.value = 1;
        Connector_3.value = 1;
        Connector_5.value = 0;
        // The first file is now deleted and the second is deleting.
        SetFiles(2,1,0);
        // Sound 54 plays at each step where one more file reaches the deleted state: 05, 06 and
        // 07.
        SFXManager.instance.PlaySound(54, false);
        USB.SetActive(false);
        USB_Delete.gameObject.SetActive(false);
        Before3dPanel.Show ();
    }
    
    public void GoTo_21_06(){
        StopAllCoroutines();
        if(alphaBlend == null){
            alphaBlend = gameObject.GetComponent<UITweener>();
        }
        alphaBlend.ResetToBeginning ();
        
        PC_Max.value = 0;
        Connector_1b.value = 0.6f;
        StartCoroutine(MoveSlider(Connector_1b, 0.8f, 0.2f));
        Connector_2.value = 1;
        Connector_3.value = 1;
        Connector_5.value = 0;
        SetFiles(2,2,1);
        SFXManager.instance.PlaySound(54, false);
        USB.SetActive(false);
        USB_Delete.gameObject.SetActive(false);
        Before3dPanel.Show ();
    }
    
    public void GoTo_21_07(){
        StopAllCoroutines();
        if(alphaBlend == null){
            alphaBlend = gameObject.GetComponent<UITweener>();
        }
        alphaBlend.ResetToBeginning ();
        
        PC_Max.value = 0;
        Connector_1b.value = 0.8f;
        // This connector step covers 0.2 at 1 per second. Meanwhile connectors 2 and 3 drain and
        // connector 5 fills at 3 per second, taking about a third of a second.
        StartCoroutine(MoveSlider(Connector_1b, 1f, 1f));
        Connector_2.value = 1;
        StartCoroutine(MoveSlider(Connector_2, 0, 3));
        Connector_3.value = 1;
        StartCoroutine(MoveSlider(Connector_3, 0, 3));
        Connector_5.value = 0;
        StartCoroutine(MoveSlider(Connector_5, 1, 3));
        SetFiles(2,2,2);
        SFXManager.instance.PlaySound(54, false);
        USB.SetActive(true);
        USB_Delete.gameObject.SetActive(true);
        USB_Delete.value = 1f;
        Before3dPanel.Show ();
    }
    
    public void GoTo_21_10(){
        StopAllCoroutines();
        if(alphaBlend == null){
            alphaBlend = gameObject.GetComponent<UITweener>();
        }
        alphaBlend.ResetToBeginning ();
        
        PC_Max.value = 0;
        Connector_1b.value = 1f;
        Connector_2.value = 0;
        Connector_3.value = 0;
        Connector_5.value = 1;
        SetFiles(2,2,2);
        USB.SetActive(true);
        USB_Delete.gameObject.SetActive(true);
        USB_Delete.value = 1f;
        // The delete bar runs from full to half at 0.3 per second, about 1.7 s. GoTo_21_11 then
        // continues it from 0.5 to 0.1.
        StartCoroutine(MoveSlider(USB_Delete, 0.5f, 0.3f));
        Before3dPanel.Show ();
    }
    
    public void GoTo_21_11(){
        StopAllCoroutines();
        if(alphaBlend == null){
            alphaBlend = gameObject.GetComponent<UITweener>();
        }
        alphaBlend.ResetToBeginning ();
        
        PC_Max.value = 0;
        Connector_1b.value = 1f;
        Connector_2.value = 0;
        Connector_3.value = 0;
        Connector_5.value = 1;
        SetFiles(2,2,2);
        USB.SetActive(true);
        USB_Delete.gameObject.SetActive(true);
        USB_Delete.value = 0.5f;
        StartCoroutine(MoveSlider(USB_Delete, 0.1f, 0.3f));
        Before3dPanel.Show ();
    }
    
    public void GoTo_21_12(){
        StopAllCoroutines();
        // force completion
        if(alphaBlend == null){
            alphaBlend = gameObject.GetComponent<UITweener>();
        }
        // Duration is zeroed only around PlayForward and restored afterwards, so the earlier steps
        // that rewind and replay this tween keep its normal length.
        float duration = alphaBlend.duration;
        alphaBlend.duration = 0.0f;
        alphaBlend.PlayForward ();
        alphaBlend.duration = duration;
        
        PC_Max.value = 0;
        Connector_1b.value = 1f;
        Connector_2.value = 0;
        Connector_3.value = 0;
        Connector_5.value = 1;
        SetFiles(2,2,2);
        USB.SetActive(true);
        USB_Delete.gameObject.SetActive(true);
        USB_Delete.value = 0.1f;
        Before3dPanel.Show ();
    }

    
    public void GoTo_21_21(){
        // force completion
        alphaBlend = gameObject.GetComponent<UITweener>();
        // Unlike the other steps, the tween is always refetched here. It must exist on this
        // GameObject, or reading its duration throws.
        float duration = alphaBlend.duration;
        alphaBlend.duration = 0.0f;
        alphaBlend.PlayForward ();
        alphaBlend.duration = duration;


        Before3dPanel.Hide ();
        // Unlock is called by name after giving the hide 0.3 s to run. Renaming that method breaks
        // this call without any compile error.
        Invoke("Unlock", 0.3f);
    }

    /// <summary>
    /// Looks for a PanelManager only on the direct parent and does nothing if none is found. An
    /// object with no parent throws here.
    /// </summary>
    void Unlock(){
        PanelManager pm = this.transform.parent.GetComponent<PanelManager>();
        if(pm != null){
            pm.Unlock ();
        }
    }
    
    /// <summary>
    /// The direction is fixed once from the starting value. The slider then moves by deltaTime
    /// times speed each frame until it passes the target, so it can overshoot by one frame's step.
    /// An equal target takes the else branch and never moves.
    /// </summary>
    IEnumerator MoveSlider(UISlider slider, float targetValue, float speed){
        bool targetSmaller = targetValue < slider.value;
        
        if(targetSmaller){
            while(slider.value > targetValue){
                slider.value -= Time.deltaTime * speed;
                yield return null;
            }
        }
        else {
            while(slider.value < targetValue){
                slider.value += Time.deltaTime * speed;
                yield return null;
            }
        }
        yield return null;
    }

    /// <summary>
    /// Each argument sets one file's state and turns on exactly one of that file's three objects.
    /// Any value other than 0, 1 or 2 hides all three. Each array needs at least three entries.
    /// </summary>
    void SetFiles(int first, int second, int third){
        // 0-ok 1-deleting 2-deleted
        Files[0].SetActive(first == 0);
        Files[1].SetActive(second == 0);
        Files[2].SetActive(third == 0);
        DeletingFiles[0].SetActive(first == 1);
        DeletingFiles[1].SetActive(second == 1);
        DeletingFiles[2].SetActive(third == 1);
        FilesDeleted[0].SetActive(first == 2);
        FilesDeleted[1].SetActive(second == 2);
        FilesDeleted[2].SetActive(third == 2);
    }
}
