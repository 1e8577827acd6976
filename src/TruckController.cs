/*
 * Drives the quest truck: animator triggers for entering, leaving, taking furniture and closing,
 * with their sounds, and the remaining-question number drawn as an SVG. ChangeNum waits the given
 * delay, plays a pop scale sequence on the number and swaps in the SVG for the new count partway
 * through. MoveIntoTruck schedules by name the furniture pickup and, for the last item, the
 * closing animation. OnQuestionsEnd cancels both and stops the exit sound that closing started.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ZenvoRix;
using UnityEngine;

public class TruckController : MonoBehaviour
{
    [SerializeField]
    private SVGImporter.SVGRenderer m_furnitureNum;

    [SerializeField]
    private Animator m_truckAnimator;

    private Transform m_originalTransform;

    [SerializeField]
    private Animation m_modelPicker;

    SoundPlayer m_soundPlayer;

    private const string NUM_ASSET_FLODER_PATH = "QuestMode/Num/QuestModeScreen_";

    Sequence changeNumSequence;

    public void Awake()
    {
        m_soundPlayer = GetComponent<SoundPlayer>();
        m_soundPlayer.Initialize();
        // Same Transform object, not a copy of its scale, so the factors below multiply the
        // number's scale at the moment a sequence is built.
        m_originalTransform = m_furnitureNum.transform;
    }

    /// <summary>
    /// Holds the value returned by Play when the door closes, so OnQuestionsEnd can stop that
    /// sound.
    /// </summary>
    private int truckExitSceneSound;

    public void ChangeNum(int num, float delayTime)
    {
        StartCoroutine(ChangeNumCoroutine(num, delayTime));
    }

    IEnumerator ChangeNumCoroutine(int num, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        PlayChangeNumAniamtion();
        // The first two steps take 0.03 + 0.2 = 0.23 s, so the new SVG is swapped in just as the
        // number has shrunk to zero.
        yield return new WaitForSeconds(0.23f);

        LoadSVG(num);
    }


    private void PlayChangeNumAniamtion()
    {
        // A change still running is completed first, so the steps below start from the resting scale.
        changeNumSequence.Kill(true);
        changeNumSequence = DOTween.Sequence();

        // Pop: scale s goes to 1.1s, 0, 1.2s, 0.9s, 1.1s and back to s, 0.67 s in total.
        changeNumSequence.Append(m_furnitureNum.transform.DOScale(1.1f * m_originalTransform.transform.localScale,  0.03f));
        changeNumSequence.Append(m_furnitureNum.transform.DOScale(0f    * m_originalTransform.transform.localScale,  0.2f));
        changeNumSequence.Append(m_furnitureNum.transform.DOScale(1.2f  * m_originalTransform.transform.localScale,  0.2f));
        changeNumSequence.Append(m_furnitureNum.transform.DOScale(0.9f  * m_originalTransform.transform.localScale,  0.1f));
        changeNumSequence.Append(m_furnitureNum.transform.DOScale(1.1f  * m_originalTransform.transform.localScale,  0.1f));
        changeNumSequence.Append(m_furnitureNum.transform.DOScale(1f    * m_originalTransform.transform.localScale,  0.04f));

        changeNumSequence.OnComplete(OnCompleteChangeNumSequence);
    }

    void OnCompleteChangeNumSequence()
    {
        // Clears the finished sequence and any other tween left on the number's transform.
        changeNumSequence.Kill();
        m_furnitureNum.transform.DOKill();
    }

    private void LoadSVG(int num)
    {
        // For example, 3 loads QuestModeScreen_3 under QuestMode/Num.
        var svgPath = NUM_ASSET_FLODER_PATH + num.ToString();
        var svgAsset = ResourcesManager.Instance.Load(svgPath, false) as SVGImporter.SVGAsset;

        if (svgAsset == null)
        {
            // A missing asset is logged, but null is still assigned.
            AR.Logger.LogError("cant find SVGAsset at" + svgPath);
        }

        m_furnitureNum.vectorGraphics = svgAsset;
    }

    public void TruckEnterScene()
    {
        m_truckAnimator.SetTrigger("enter");
        m_soundPlayer.Play("SO_QM_truck_enterScene");
    }

    public void TruckEnterHouseScene()
    {
        m_truckAnimator.SetTrigger("enterHouse");
        m_soundPlayer.Play("SO_QM_truck_enterScene");
    }

    public void TruckExitHouseScene()
    {
        m_truckAnimator.SetTrigger("exitHouse");
        m_soundPlayer.Play("SO_QM_truck_exitScene");
    }


    public void MoveIntoTruck(bool isLastFurniture)
    {
        m_modelPicker.Play("anim_truck_modelPicker");

        // Invoke finds methods by name, so renaming TruckGetFurniture or PlayCloseTruckAnimation
        // silently drops these calls; the door closes 0.3 s after the pickup.
        Invoke("TruckGetFurniture", 2.2f);

        /* If this is the last furniture then we need to close the revealing door of the truck. */
        if (isLastFurniture)
        {
            Invoke("PlayCloseTruckAnimation", 2.5f);
        }
    }

    public void OnQuestionsEnd()
    {
        // Cancels any pickup or closing still pending, so nothing plays after the round ends.
        CancelInvoke("TruckGetFurniture");
        CancelInvoke("PlayCloseTruckAnimation");
        m_soundPlayer.Stop(truckExitSceneSound, -1);
    }

    void TruckGetFurniture()
    {
        m_truckAnimator.SetTrigger("get_furniture");
    }

    void PlayCloseTruckAnimation()
    {
        m_truckAnimator.SetTrigger("close");
        truckExitSceneSound = m_soundPlayer.Play("SO_QM_truck_exitScene");
    }
}
