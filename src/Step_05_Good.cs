/*
 * Shows a praise message, unlocks every rotation direction, and after delay seconds of frame time
 * finishes with next step 6.
 */
using UnityEngine;

public class Step_05_Good : StepComponent {

    public float delay = 2f;
    private float localTime;

    public override void BeforeActive() {
        tutorialSystem.SendMessage("SetTextMessage", I2.Loc.ScriptLocalization.TUTORIAL_GOOD);
        tutorialSystem.SendMessage("UnlockDirections");
    }

    public override void AfterActive() {
      
    }

    public override void OnActive() {
        localTime += Time.deltaTime;
        // With the default 2, this finishes on the first frame past 2 s.
        if (localTime > delay) {
            nextStepIndex = 6;
            finished = true;
        }
    }
}
