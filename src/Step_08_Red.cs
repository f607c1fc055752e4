/*
 * Runs a tutorial step that asks the player to drag glowing pieces on the top face (PositiveY) and
 * then on the bottom face (NegativeY). A private state machine in Check decides the phase from the
 * face reported by FreeRotationSystem and from whether any piece in each list is still unfinished.
 * Check runs when the step starts, after each face rotation and after each drop animation. Each
 * ChangeStateTo method picks the current glow piece and its target and drives the tutorial UI
 * through SendMessage. When both lists are done the step marks itself finished and names step 9 as
 * the next one.
 */
using UnityEngine;

public class Step_08_Red : StepComponent
{
    /// <summary>
    /// Searched in array order: the first entry whose IsFinished returns false is the piece
    /// highlighted during the top-face phase.
    /// </summary>
    public GlowPieceComponent[] firstPieces;
    /// <summary>
    /// Same as firstPieces, but used once the view is on the bottom face (NegativeY).
    /// </summary>
    public GlowPieceComponent[] secondPieces;

    private FreeRotationSystem freeRotationSystem;

    private State state;

    /// <summary>
    /// The piece being dragged, the glow piece on show and that piece's current target. The
    /// state-change methods reassign all three, and the drag and drop callbacks read them.
    /// </summary>
    private SelectableComponent selectableComponent;
    private GlowPieceComponent glowPieceComponent;
    private GlowTargetComponent glowTargetComponent;

    public override void BeforeActive()
    {
        // This needs tutorialSystem to be set already; TutorialSystem.Start assigns it to every
        // step before it calls BeforeActive.
        freeRotationSystem = tutorialSystem.GetComponent<FreeRotationSystem>();
        // Resetting and checking at once sends the step straight to First or FirstRotation,
        // depending on the face that is showing when the step begins.
        ChangeStateToBeginning();
        Check();
    }

    public override void AfterActive()
    {
    }

    public override void OnActive()
    {
    }

    public override void PieceDrag(GameObject piece)
    {
        // While a piece is held, the glow leaves the piece and lights its destination instead.
        this.selectableComponent = piece.GetComponent<SelectableComponent>();
        this.glowPieceComponent.gameObject.SetActive(false);
        this.glowTargetComponent.gameObject.SetActive(true);
    }

    public override void AfterAnimationFinished()
    {
        this.glowTargetComponent.gameObject.SetActive(false);
        // A drop counts as correct only when both the row and the column of the dragged piece
        // equal those of the current target.
        if (this.selectableComponent.locationRow == this.glowTargetComponent.locationRow && this.selectableComponent.locationColumn == this.glowTargetComponent.locationColumn)
        {
            this.glowPieceComponent.gameObject.SetActive(false);
            if(!glowPieceComponent.IsFinished())
            {
                // index chooses which of the piece's targets is current, so a glow piece can lead
                // the player through several targets in turn.
                this.glowPieceComponent.index++;
            }
        }
        else
        {
            this.glowPieceComponent.gameObject.SetActive(true);
        }
        this.glowTargetComponent.gameObject.SetActive(false);
        // The glow is moved 0.05 units outward along the axis of the dragged piece's face, for
        // example from x = 1 to x = 1.05 for a piece on PositiveX, so it sits just above that
        // piece's current position.
        Vector3 position = this.selectableComponent.transform.position;
        switch (this.selectableComponent.pieceFace)
        {
            case CubemapFace.NegativeX:
                this.glowPieceComponent.transform.position = new Vector3(position.x - 0.05f, position.y, position.z);
                break;
            case CubemapFace.PositiveX:
                this.glowPieceComponent.transform.position = new Vector3(position.x + 0.05f, position.y, position.z);
                break;
            case CubemapFace.NegativeY:
                this.glowPieceComponent.transform.position = new Vector3(position.x, position.y - 0.05f, position.z);
                break;
            case CubemapFace.PositiveY:
                this.glowPieceComponent.transform.position = new Vector3(position.x, position.y + 0.05f, position.z);
                break;
            case CubemapFace.NegativeZ:
                this.glowPieceComponent.transform.position = new Vector3(position.x, position.y, position.z - 0.05f);
                break;
            case CubemapFace.PositiveZ:
                this.glowPieceComponent.transform.position = new Vector3(position.x, position.y, position.z + 0.05f);
                break;
        }
        // A finished piece may now make GetNext return a different piece or null, and Check moves
        // the state on from there.
        Check();
    }

    public override void SetFaceRotation(CubemapFace face)
    {
        // Rotating the cube can move the view onto or off the face that the current phase needs.
        Check();
    }

    void Check()
    {
        switch (this.state)
        {
            // On the first check, a view already on the top face skips the rotation prompt.
            case State.Beginning:
                if(this.freeRotationSystem.currentFace == CubemapFace.PositiveY)
                {
                    ChangeStateToFirst();
                }
                else
                {
                    ChangeStateToFirstRotation();
                }
                break;
            case State.FirstRotation:
                if (this.freeRotationSystem.currentFace == CubemapFace.PositiveY)
                {
                    ChangeStateToFirst();
                }
                break;
            case State.First:
                // Finishing every first piece moves on to the bottom face. Otherwise, re-entering
                // First picks the next unfinished piece and its current target.
                if(GetNextFirstGlowPiece() == null)
                {
                    ChangeStateToSecondRotation();
                }
                else if (this.freeRotationSystem.currentFace == CubemapFace.PositiveY)
                {
                    ChangeStateToFirst();
                }
                else if (this.freeRotationSystem.currentFace != CubemapFace.PositiveY)
                {
                    ChangeStateToFirstRotation();
                }
                break;
            case State.SecondRotation:
                if (this.freeRotationSystem.currentFace == CubemapFace.NegativeY)
                {
                    ChangeStateToSecond();
                }
                break;
            // Mirrors First for the bottom face, ending the step once every second piece is
            // finished.
            case State.Second:
                if (GetNextSecondGlowPiece() == null)
                {
                    ChangeStateToEnding();
                }
                else if (this.freeRotationSystem.currentFace == CubemapFace.NegativeY)
                {
                    ChangeStateToSecond();
                }
                else if (this.freeRotationSystem.currentFace != CubemapFace.NegativeY)
                {
                    ChangeStateToSecondRotation();
                }
                break;
            case State.Ending:
                // The index refers to the position in TutorialSystem's steps array that is
                // activated next.
                this.nextStepIndex = 9;
                this.finished = true;
                break;
        }
    }

    void ChangeStateToBeginning()
    {
        this.state = State.Beginning;
    }

    void ChangeStateToFirstRotation()
    {
        this.state = State.FirstRotation;

        // In a rotation state the cube is zoomed out and zoom is locked so the player can turn it
        // to find the glowing piece.
        tutorialSystem.SendMessage("DisableZoom");
        tutorialSystem.SendMessage("CubeZoomOut");
        tutorialSystem.SendMessage("SetTextMessage", I2.Loc.ScriptLocalization.TUTORIAL_FINDING_GLOWING_RED);

        this.glowPieceComponent = GetNextFirstGlowPiece();
        this.glowPieceComponent.gameObject.SetActive(true);
        this.glowTargetComponent = this.glowPieceComponent.glowTargetComponents[this.glowPieceComponent.index];
    }

    void ChangeStateToFirst()
    {
        this.state = State.First;

        // Zoom is enabled only for the zoom-in call and is left disabled afterwards. All dragging
        // is turned off before the one expected piece is re-enabled.
        tutorialSystem.SendMessage("EnableZoom");
        tutorialSystem.SendMessage("CubeZoomIn");
        tutorialSystem.SendMessage("DisableZoom");
        tutorialSystem.SendMessage("DisablePiecesDragAndDrop");

        this.glowPieceComponent = GetNextFirstGlowPiece();
        this.glowPieceComponent.gameObject.SetActive(true);
        this.glowTargetComponent = this.glowPieceComponent.glowTargetComponents[this.glowPieceComponent.index];

        // The glow piece's grandparent name must match a CubemapFace name, and its own name must
        // be the numeric piece id.
        selectableComponent = FindSelectableComponent(this.glowPieceComponent.transform.parent.parent.name, int.Parse(this.glowPieceComponent.name));
        this.tutorialSystem.SendMessage("EnablePieceDragAndDrop", this.selectableComponent);
        tutorialSystem.SendMessage("SetTextMessage", I2.Loc.ScriptLocalization.TUTORIAL_DRAGGED_PIECE);
    }

    void ChangeStateToSecondRotation()
    {
        this.state = State.SecondRotation;

        tutorialSystem.SendMessage("DisableZoom");
        tutorialSystem.SendMessage("CubeZoomOut");
        tutorialSystem.SendMessage("DisablePiecesDragAndDrop");

        this.glowPieceComponent = GetNextSecondGlowPiece();
        this.glowPieceComponent.gameObject.SetActive(true);
        this.glowTargetComponent = this.glowPieceComponent.glowTargetComponents[this.glowPieceComponent.index];

        selectableComponent = FindSelectableComponent(this.glowPieceComponent.transform.parent.parent.name, int.Parse(this.glowPieceComponent.name));
        this.tutorialSystem.SendMessage("EnablePieceDragAndDrop", this.selectableComponent);
        tutorialSystem.SendMessage("SetTextMessage", I2.Loc.ScriptLocalization.TUTORIAL_FINDING_OTHER_GLOWING_RED);
    }

    void ChangeStateToSecond()
    {
        this.state = State.Second;

        tutorialSystem.SendMessage("EnableZoom");
        tutorialSystem.SendMessage("CubeZoomIn");
        tutorialSystem.SendMessage("DisableZoom");
        tutorialSystem.SendMessage("DisablePiecesDragAndDrop");
        tutorialSystem.SendMessage("SetTextMessage", I2.Loc.ScriptLocalization.TUTORIAL_DRAGGED_PIECE);

        this.glowPieceComponent = GetNextSecondGlowPiece();
        this.glowPieceComponent.gameObject.SetActive(true);
        this.glowTargetComponent = this.glowPieceComponent.glowTargetComponents[this.glowPieceComponent.index];

        selectableComponent = FindSelectableComponent(this.glowPieceComponent.transform.parent.parent.name, int.Parse(this.glowPieceComponent.name));
        this.tutorialSystem.SendMessage("EnablePieceDragAndDrop", this.selectableComponent);
        this.glowTargetComponent = this.glowPieceComponent.glowTargetComponents[this.glowPieceComponent.index];
    }

    void ChangeStateToEnding()
    {
        this.state = State.Ending;

        // Check runs straight away so the finished flag is set in the same call that reaches
        // Ending.
        Check();
    }

    GlowPieceComponent GetNextFirstGlowPiece()
    {
        foreach(GlowPieceComponent pieceComponent in firstPieces)
        {
            if(!pieceComponent.IsFinished())
            {
                return pieceComponent;
            }
        }
        return null;
    }

    GlowPieceComponent GetNextSecondGlowPiece()
    {
        foreach (GlowPieceComponent pieceComponent in secondPieces)
        {
            if (!pieceComponent.IsFinished())
            {
                return pieceComponent;
            }
        }
        return null;
    }

    SelectableComponent FindSelectableComponent(string faceName, int id)
    {
        foreach (SelectableComponent selectableComponent in tutorialSystem.selectableComponents)
        {
            // For a glow piece named "4" under a grandparent named "PositiveY", this matches the
            // selectable whose pieceFace is PositiveY and whose id is 4. If no selectable matches,
            // the result is null.
            if(selectableComponent.pieceFace.ToString().Equals(faceName) && selectableComponent.id == id)
            {
                return selectableComponent;
            }
        }
        return null;
    }

    enum State
    {
        Beginning,
        FirstRotation,
        First,
        SecondRotation,
        Second,
        Ending
    }
}
