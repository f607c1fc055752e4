using UnityEngine;

/// <summary>
/// Tutorial step that asks for a rightward swipe; only the rightward direction is unlocked, and a face
/// change ends the step and moves on to step 2.
/// </summary>
public class Step_01_LeftToRight_Rotation : StepComponent {

    public RectTransform finger;
    public float fingerDelay = 2f;
    public float fingerDuration = 2f;
    private float localTime;

    private FreeRotationSystem freeRotationSystem;

    private CubemapFace currentFace;

    private bool fingerAnim = true;

    public override void BeforeActive() {
        freeRotationSystem = tutorialSystem.GetComponent<FreeRotationSystem>();
        tutorialSystem.SendMessage("SetTextMessage", I2.Loc.ScriptLocalization.TUTORIAL_SLIDE_LEFT_TO_RIGHT);
        tutorialSystem.SendMessage("LockDirections");
        tutorialSystem.SendMessage("UnlockDirection", Vector2.right);

        Vector3 p = finger.localPosition;
        finger.localPosition = new Vector3(-240f, p.y, p.z);
        finger.gameObject.SetActive(true);
    }

    public override void AfterActive() {
        finger.gameObject.SetActive(false);
    }

    public override void OnActive() {
        localTime += Time.deltaTime;
        if (fingerAnim && localTime > fingerDelay) {
            Vector3 p = finger.localPosition;
            // The finger travels 480 units rightward from -240 over fingerDuration seconds.
            finger.localPosition = new Vector3(-240f + (480f / fingerDuration) * (localTime - fingerDelay), p.y, p.z);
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
        // finger hint restarts from the left.
        if (currentFace != face) {
            nextStepIndex = 2;
            finished = true;
        } else {
            localTime = 0f;
            Vector3 p = finger.localPosition;
            finger.localPosition = new Vector3(-240f, p.y, p.z);
            finger.gameObject.SetActive(true);
        }
    }
}
