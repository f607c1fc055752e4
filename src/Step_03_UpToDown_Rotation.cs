using UnityEngine;

/// <summary>
/// Tutorial step that asks for a downward swipe; only the downward direction is unlocked, and a face
/// change ends the step and moves on to step 4.
/// </summary>
public class Step_03_UpToDown_Rotation : StepComponent {

    public RectTransform finger;
    public float fingerDelay = 2f;
    public float fingerDuration = 2f;
    private float localTime;

    private FreeRotationSystem freeRotationSystem;

    private CubemapFace currentFace;

    private bool fingerAnim = true;

    public override void BeforeActive() {
        freeRotationSystem = tutorialSystem.GetComponent<FreeRotationSystem>();
        tutorialSystem.SendMessage("SetTextMessage", I2.Loc.ScriptLocalization.TUTORIAL_SLIDE_UP_TO_DOWN);
        tutorialSystem.SendMessage("LockDirections");
        tutorialSystem.SendMessage("UnlockDirection", Vector2.down);

        Vector3 p = finger.localPosition;
        finger.localPosition = new Vector3(p.x, 240f, p.z);
        finger.gameObject.SetActive(true);
    }

    public override void AfterActive() {
        finger.gameObject.SetActive(false);
    }

    public override void OnActive() {
        localTime += Time.deltaTime;
        if (fingerAnim && localTime > fingerDelay) {
            Vector3 p = finger.localPosition;
            // The finger travels 480 units downward from 240 over fingerDuration seconds.
            finger.localPosition = new Vector3(p.x, 240f - (480f / fingerDuration) * (localTime - fingerDelay), p.z);
            if (localTime > fingerDelay + fingerDuration) {
                // Resetting to zero replays the fingerDelay pause before each sweep of the finger.
                localTime = 0f;
            }
        }
			
        if (Input.touchCount > 0) {
            if (Input.GetTouch(0).phase == TouchPhase.Began) {
                finger.gameObject.SetActive(false);
                // Records the face at touch start so that SetFaceRotation can tell whether the
                // swipe actually turned the cube.
                currentFace = freeRotationSystem.currentFace;
            }
        }
    }

    public override void SetFaceRotation(CubemapFace face) {
        // If the face is the same as at touch start, the swipe did not turn the cube, so the
        // finger hint restarts from the top.
        if (currentFace != face) {
            nextStepIndex = 4;
            finished = true;
        } else {
            localTime = 0f;
            Vector3 p = finger.localPosition;
            finger.localPosition = new Vector3(p.x, 240f, p.z);
            finger.gameObject.SetActive(true);
        }
    }
}
