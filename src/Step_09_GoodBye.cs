/*
 * Clears the tutorial message when this final step becomes active.
 */
using UnityEngine;

public class Step_09_GoodBye : StepComponent
{
    public override void BeforeActive()
    {
        tutorialSystem.SendMessage("SetTextMessage", string.Empty);
    }

    public override void AfterActive()
    {
    }

    public override void OnActive()
    {
    }
}
