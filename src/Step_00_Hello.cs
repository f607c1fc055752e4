using UnityEngine;

/// <summary>
/// Greeting step that moves on to step 1 once delay seconds have passed.
/// </summary>
public class Step_00_Hello : StepComponent {

    public float delay = 2f;
    private float localTime;

    public override void BeforeActive() {
        tutorialSystem.SendMessage("SetTextMessage", I2.Loc.ScriptLocalization.TUTORIAL_HELLO);
    }

    public override void AfterActive() {

    }

    public override void OnActive() {
        localTime += Time.deltaTime;
        if (localTime > delay) {
            nextStepIndex = 1;
            finished = true;
        }
    }
}
