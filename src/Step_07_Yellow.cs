/*
 * Runs a two-stage drag tutorial as a state machine, first over firstPieces on PositiveZ, then
 * over secondPieces on NegativeZ. Each stage waits, zoomed out, for the cube to show its face,
 * then zooms in and lets the player drag only the piece matching the next unfinished glow piece.
 * PieceDrag shows the target glow in place of the piece glow, and AfterAnimationFinished judges
 * the drop, advances the glow piece's index and may renumber the piece. Check runs on activation,
 * after each drop animation and on every face change, and finally sets next step 8.
 */
using UnityEngine;

public class Step_07_Yellow : StepComponent {

    public GlowPieceComponent[] firstPieces;
    public GlowPieceComponent[] secondPieces;

    private FreeRotationSystem freeRotationSystem;

    /// <summary>
    /// Current stage; only the ChangeStateTo methods write it, and Check reads it to decide the
    /// next transition.
    /// </summary>
    private State state;

    /// <summary>
    /// State shared between the state changes and the drag callbacks; AfterAnimationFinished needs
    /// all three already set by a state change and a PieceDrag.
    /// </summary>
    SelectableComponent selectableComponent;
    GlowPieceComponent glowPieceComponent;
    GlowTargetComponent glowTargetComponent;

    enum State {
        Beginning,
        FirstRotation,
        First,
        SecondRotation,
        Second,
        Ending
    }

    public override void BeforeActive() {
        freeRotationSystem = tutorialSystem.GetComponent<FreeRotationSystem>();

        // Checking at once lets a cube already showing PositiveZ go straight to the drag stage.
        ChangeStateToBeginning();
        Check();
    }

    public override void AfterActive() {

    }

    public override void OnActive() {
  
    }

    public override void PieceDrag(GameObject piece) {
        // The piece actually dragged is recorded so its final grid cell can be compared against
        // the target after the animation.
        selectableComponent = piece.GetComponent<SelectableComponent>();
        glowPieceComponent.gameObject.SetActive(false);
        glowTargetComponent.gameObject.SetActive(true);
    }

    public override void AfterAnimationFinished() {
        glowTargetComponent.gameObject.SetActive(false);

        // Only a drop on the target's exact row and column counts; any other cell re-shows the
        // piece glow for another try.
        if(selectableComponent.locationRow == glowTargetComponent.locationRow && selectableComponent.locationColumn == glowTargetComponent.locationColumn) {

            glowPieceComponent.gameObject.SetActive(false);

            if(!glowPieceComponent.IsFinished()) {
                glowPieceComponent.index++;

                // A correctly placed piece with id 0 is renumbered to 2, so later
                // FindSelectableComponent lookups by id match it as 2 and no longer as 0.
                if(selectableComponent.id == 0) {
                    selectableComponent.id = 2;
                }
            }

        } else {
            glowPieceComponent.gameObject.SetActive(true);
        }

        glowTargetComponent.gameObject.SetActive(false);

        // Moves the glow onto the piece, offset 0.05 along its face's axis in that face's
        // direction; for example, a PositiveZ piece at z 2 gets its glow at z 2.05.
        Vector3 p = selectableComponent.transform.position;

        switch(selectableComponent.pieceFace) {
            case CubemapFace.NegativeX:
                glowPieceComponent.transform.position = new Vector3(p.x - 0.05f, p.y, p.z);
                break;

            case CubemapFace.PositiveX:
                glowPieceComponent.transform.position = new Vector3(p.x + 0.05f, p.y, p.z);
                break;

            case CubemapFace.NegativeY:
                glowPieceComponent.transform.position = new Vector3(p.x, p.y - 0.05f, p.z);
                break;

            case CubemapFace.PositiveY:
                glowPieceComponent.transform.position = new Vector3(p.x, p.y + 0.05f, p.z);
                break;

            case CubemapFace.NegativeZ:
                glowPieceComponent.transform.position = new Vector3(p.x, p.y, p.z - 0.05f);
                break;

            case CubemapFace.PositiveZ:
                glowPieceComponent.transform.position = new Vector3(p.x, p.y, p.z + 0.05f);
                break;
        }

        // Re-evaluating after every drop hands over to the next glow piece or, once all are
        // finished, to the next stage.
        Check();
    }

    public override void SetFaceRotation(CubemapFace face) {
        Check();
    }

    private void Check() {
        // At most one transition happens per call, except that Second moving to Ending finishes
        // the step in the same call. Re-entering First or Second on the right face refreshes the
        // glow piece, its target and the one draggable piece.
        switch(state) {
            case State.Beginning:
                if(freeRotationSystem.currentFace == CubemapFace.PositiveZ) {
                    ChangeStateToFirst();
                } else {
                    ChangeStateToFirstRotation();
                }
                break;

            case State.FirstRotation:
                if(freeRotationSystem.currentFace == CubemapFace.PositiveZ) {
                    ChangeStateToFirst();
                }
                break;

            case State.First:
                // The first stage ends when no first glow piece is left unfinished, regardless of
                // the face shown.
                if(GetNextFirstGlowPiece() == null) {
                    ChangeStateToSecondRotation();
                } else if(freeRotationSystem.currentFace == CubemapFace.PositiveZ) {
                    ChangeStateToFirst();
                } else if(freeRotationSystem.currentFace != CubemapFace.PositiveZ) {
                    ChangeStateToFirstRotation();
                }
                break;

            case State.SecondRotation:
                if(freeRotationSystem.currentFace == CubemapFace.NegativeZ) {
                    ChangeStateToSecond();
                }
                break;

            case State.Second:
                if(GetNextSecondGlowPiece() == null) {
                    ChangeStateToEnding();
                } else if(freeRotationSystem.currentFace == CubemapFace.NegativeZ) {
                    ChangeStateToSecond();
                } else if(freeRotationSystem.currentFace != CubemapFace.NegativeZ) {
                    ChangeStateToSecondRotation();
                }
                break;

            case State.Ending:
                nextStepIndex = 8;
                finished = true;
                break;

            default:
                break;
        }
    }

    private void ChangeStateToBeginning() {
        state = State.Beginning;
    }

    private void ChangeStateToFirstRotation() {
        state = State.FirstRotation;
        // While in this state the view is zoomed out with zoom locked, and only the glow is lit
        // until the cube shows PositiveZ.
        tutorialSystem.SendMessage("DisableZoom");
        tutorialSystem.SendMessage("CubeZoomOut");
        tutorialSystem.SendMessage("SetTextMessage", I2.Loc.ScriptLocalization.TUTORIAL_FINDING_GLOWING_YELLOW);

        glowPieceComponent = GetNextFirstGlowPiece();
        glowPieceComponent.gameObject.SetActive(true);
        glowTargetComponent = glowPieceComponent.glowTargetComponents[glowPieceComponent.index];
    }

    private void ChangeStateToFirst() {
        state = State.First;
        tutorialSystem.SendMessage("EnableZoom");
        // Zoom is enabled only around CubeZoomIn and locked again right after it.
        tutorialSystem.SendMessage("CubeZoomIn");
        tutorialSystem.SendMessage("DisableZoom");
        // All drags are blocked first, so only the piece enabled below can be moved.
        tutorialSystem.SendMessage("DisablePiecesDragAndDrop");

        glowPieceComponent = GetNextFirstGlowPiece();
        glowPieceComponent.gameObject.SetActive(true);
        glowTargetComponent = glowPieceComponent.glowTargetComponents[glowPieceComponent.index];
        // The glow piece's grandparent name must equal a face enum name, and its own name must be
        // the numeric piece id, or int.Parse throws.
        selectableComponent = FindSelectableComponent(glowPieceComponent.transform.parent.parent.name, int.Parse(glowPieceComponent.name));
        tutorialSystem.SendMessage("EnablePieceDragAndDrop", selectableComponent);
        tutorialSystem.SendMessage("SetTextMessage", I2.Loc.ScriptLocalization.TUTORIAL_DRAGGED_PIECE);
    }

    private void ChangeStateToSecondRotation() {
        state = State.SecondRotation;
        tutorialSystem.SendMessage("DisableZoom");
        tutorialSystem.SendMessage("CubeZoomOut");
        // Dragging is reset so that only the first unfinished second-stage piece can move, while
        // the cube is still zoomed out.
        tutorialSystem.SendMessage("DisablePiecesDragAndDrop");

        glowPieceComponent = GetNextSecondGlowPiece();
        glowPieceComponent.gameObject.SetActive(true);
        glowTargetComponent = glowPieceComponent.glowTargetComponents[glowPieceComponent.index];
        selectableComponent = FindSelectableComponent(glowPieceComponent.transform.parent.parent.name, int.Parse(glowPieceComponent.name));
        tutorialSystem.SendMessage("EnablePieceDragAndDrop", selectableComponent);
        tutorialSystem.SendMessage("SetTextMessage", I2.Loc.ScriptLocalization.TUTORIAL_FINDING_OTHER_GLOWING_YELLOW);
    }

    private void ChangeStateToSecond() {
        state = State.Second;
        tutorialSystem.SendMessage("EnableZoom");
        tutorialSystem.SendMessage("CubeZoomIn");
        tutorialSystem.SendMessage("DisableZoom");
        tutorialSystem.SendMessage("DisablePiecesDragAndDrop");
        tutorialSystem.SendMessage("SetTextMessage", I2.Loc.ScriptLocalization.TUTORIAL_DRAGGED_PIECE);

        glowPieceComponent = GetNextSecondGlowPiece();
        glowPieceComponent.gameObject.SetActive(true);
        glowTargetComponent = glowPieceComponent.glowTargetComponents[glowPieceComponent.index];
        selectableComponent = FindSelectableComponent(glowPieceComponent.transform.parent.parent.name, int.Parse(glowPieceComponent.name));
        tutorialSystem.SendMessage("EnablePieceDragAndDrop", selectableComponent);
        glowTargetComponent = glowPieceComponent.glowTargetComponents[glowPieceComponent.index];
    }

    private void ChangeStateToEnding() {
        state = State.Ending;
        Check();
    }

    /// <summary>
    /// First unfinished glow piece in array order, or null when all are finished or the array is
    /// empty; Check reads null as the end of the stage.
    /// </summary>
    private GlowPieceComponent GetNextFirstGlowPiece() {
        foreach(GlowPieceComponent glowPiece in firstPieces) {
            if(!glowPiece.IsFinished()) {
                return glowPiece;
            }
        }

        return null;
    }

    private GlowPieceComponent GetNextSecondGlowPiece() {
        foreach(GlowPieceComponent glowPiece in secondPieces) {
            if(!glowPiece.IsFinished()) {
                return glowPiece;
            }
        }

        return null;
    }

    /// <summary>
    /// Scans the tutorial's pieces for a match on face enum name and id; returns null when none
    /// matches.
    /// </summary>
    private SelectableComponent FindSelectableComponent(string faceName, int id) {
        foreach(SelectableComponent selectableComponent in tutorialSystem.selectableComponents) {
            if(selectableComponent.pieceFace.ToString().Equals(faceName) && selectableComponent.id == id) {
                return selectableComponent;
            }
        }

        return null;
    }
}
