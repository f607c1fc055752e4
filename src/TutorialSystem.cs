/*
 * Runs the tutorial as a sequence of StepComponents found on one GameObject, with one active at a
 * time. Update polls the active step and hands control to the index that step names. Callbacks
 * that reach this object through SendMessage are forwarded to the active step. Message text goes
 * through an EasyTween: it is stored first and only written when PlayAnim runs.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class TutorialSystem : MonoBehaviour
{
    public Text text;
    public EasyTween easyTween;

    public GameObject tutorialStepsObject;
    public Transform parentPieces;

    StepComponent[] steps;
    StepComponent activeStep;

    public SelectableComponent[] selectableComponents;

    private string cachedMessageText;

    void Start()
    {
        easyTween = text.GetComponent<EasyTween>();

        steps = tutorialStepsObject.GetComponents<StepComponent>();
        foreach (StepComponent step in steps)
        {
            // Each step gets this reference before any BeforeActive is called, because steps send
            // their UI messages through it.
            step.tutorialSystem = this;
        }

        activeStep = steps[0];
        activeStep.BeforeActive();

        // The array is rebuilt only after the first step's BeforeActive has run.
        CacheSelectableComponents();
    }

    void CacheSelectableComponents()
    {
        // One entry per direct child of parentPieces, in child order. A child without a
        // SelectableComponent leaves a null entry.
        selectableComponents = new SelectableComponent[parentPieces.childCount];
        for (int i = 0; i < parentPieces.childCount; i++)
        {
            selectableComponents[i] = parentPieces.GetChild(i).GetComponent<SelectableComponent>();
        }
    }

    void Update()
    {
        activeStep.OnActive();
        if (activeStep.IsFinished())
        {
            activeStep.AfterActive();
            int nextStepIndex = activeStep.GetNextStepIndex();
            // A negative index ends the tutorial, and disabling this component stops Update.
            if (nextStepIndex >= 0)
            {
                activeStep = steps[nextStepIndex];
                activeStep.BeforeActive();
            }
            else
            {
                activeStep.AfterActive();
                enabled = false;
            }
        }
    }

    void DisableFace(CubemapFace face)
    {
        activeStep.DisableFace(face);
    }

    void OnPieceDrag(SelectableComponent selectableComponent)
    {
        activeStep.PieceDrag(selectableComponent.gameObject);
    }

    void OnPieceDrop()
    {
        activeStep.PieceDrop();
    }

    void AfterAnimationFinished()
    {
        activeStep.AfterAnimationFinished();
    }

    void SetFaceRotation(FaceRotationComponent faceRotationComponent)
    {
        activeStep.SetFaceRotation(faceRotationComponent.cubemapFace);
    }

    void SetTextMessageWithoutAnimation(string messageText)
    {
        this.text.text = messageText;
    }

    void SetTextMessage(string messageText)
    {
        // The text is not shown yet; PlayAnim writes the stored text and runs the tween again.
        this.cachedMessageText = messageText;
        easyTween.OpenCloseObjectAnimation();
    }

    public void PlayAnim()
    {
        this.text.text = this.cachedMessageText;
        this.easyTween.OpenCloseObjectAnimation();
    }
}
