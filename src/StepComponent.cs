using UnityEngine;

/// <summary>
/// One tutorial step. TutorialSystem calls BeforeActive when the step starts, OnActive on every frame
/// and AfterActive once IsFinished is true, then goes on to GetNextStepIndex. The cube events it
/// relays reach the virtual methods, which do nothing unless a step overrides them.
/// </summary>
public abstract class StepComponent : MonoBehaviour {

    public TutorialSystem tutorialSystem;

    protected int nextStepIndex;
    protected bool finished;

    public abstract void BeforeActive();

    public abstract void AfterActive();

    public abstract void OnActive();

    public virtual void PieceDrag(GameObject piece) {
    }

    public virtual void PieceDrop() {
    }

    public virtual void AfterAnimationFinished() {
    }

    public virtual void SetFaceRotation(CubemapFace face) {
    }

    public virtual void DisableFace(CubemapFace face) {
    }

    public bool IsFinished() {
        return finished;
    }

    public int GetNextStepIndex() {
        return nextStepIndex;
    }
}
