/*
 * Controls the cube view and switches the camera between perspective and orthographic projection
 * through MatrixBlender. DetectFace finds the face collider under rotationDetectHolder and picks
 * the matching GridController from GridSystem. DragDropSystem later reads that controller through
 * currentGridController and currentFace. DragDropSystem also lets pieces move only while orthoOn
 * is true, so zooming in is what allows dragging. Events reach other components on this GameObject
 * through SendMessage.
 */
using UnityEngine;

public class CameraSystem : MonoBehaviour
{
    [Header("Camera Rotation Settings")]
    public GridController currentGridController;
    public FaceRotation faceRotation; //pozitif = saatyonu
    public CubemapFace currentFace;
    public float rotationSpeed;
    public float animationSpeed;
    [HideInInspector]
    public bool orthoOn;
    /// <summary>
    /// Set true by RotateCube; this class never sets it back to false after Awake.
    /// </summary>
    public bool turnFlag;

    [Header("Camera Zoom Settings")]
    public float fov = 60f;
    public float near = 0.3f;
    public float far = 1000f;
    public float orthographicSize = 50f;

    [Header("DetectHolders")]
    public Transform faceDetectHolder;
    public Transform rotationDetectHolder;

    public bool isZoomEnable;

    private Matrix4x4 ortho;
    private Matrix4x4 perspective;
    private float aspect;
    private MatrixBlender blender;
    private GridSystem gridSystem;

    private void Awake()
    {
        gridSystem = FindObjectOfType<GridSystem>();
        turnFlag = false;
        blender = FindObjectOfType<MatrixBlender>();

        // The float cast avoids integer division: 1920 / 1080 gives 1.78 rather than 1.
        aspect = (float)Screen.width / Screen.height;

        // The half-width is orthographicSize * aspect, so the view keeps the screen's proportions.
        // For example, size 50 and aspect 1.6 span x from -80 to 80 and y from -50 to 50.
        ortho = Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, near, far);
        perspective = Matrix4x4.Perspective(fov, aspect, near, far);

        orthoOn = false;
        isZoomEnable = true;
    }

    public void RotateCube()
    {
       turnFlag = true;
    }

    public void ZoomCube()
    {
        if (orthoOn)
        {
            CubeZoomOut();
        }
        else
        {
            CubeZoomIn();
        }
    }

    void OnGameSceneWasLoaded()
    {
        DetectFace();
    }

    public void DetectFace()
    {
        // Probes a box with half-extents of 0.1 at the holder. Each collider found overwrites
        // faceRotation, currentFace and currentGridController, so with several hits the last one
        // wins.
        Collider[] hitColliders = Physics.OverlapBox(rotationDetectHolder.position, new Vector3(0.1f, 0.1f, 0.1f));

        if (hitColliders != null)
        {
            foreach (Collider collider in hitColliders)
            {
                FaceRotationComponent faceRotationComponent = collider.GetComponent<FaceRotationComponent>();

                faceRotation = faceRotationComponent.faceRotation;
                currentFace = faceRotationComponent.cubemapFace;

                switch (currentFace)
                {
                    case CubemapFace.PositiveX:
                        currentGridController = gridSystem.positiveX;
                        break;
                    case CubemapFace.PositiveY:
                        currentGridController = gridSystem.positiveY;
                        break;
                    case CubemapFace.PositiveZ:
                        currentGridController = gridSystem.positiveZ;
                        break;
                    case CubemapFace.NegativeX:
                        currentGridController = gridSystem.negativeX;
                        break;
                    case CubemapFace.NegativeY:
                        currentGridController = gridSystem.negativeY;
                        break;
                    case CubemapFace.NegativeZ:
                        currentGridController = gridSystem.negativeZ;
                        break;
                }

                //Ilgili sisteme faceRotation data gonder
                SendMessage("SetFaceRotation", faceRotationComponent);
            }
        }
    }

    private void OnLevelCompleted()
    {
        WinCubeZoomOut();
    }

    void WinCubeZoomOut()
    {
        // Rebuilds the perspective matrix from the current screen aspect, which may differ from
        // the one used in Awake.
        fov = 60f;

        animationSpeed = 5f;
        aspect = (float)Screen.width / Screen.height;
        perspective = Matrix4x4.Perspective(fov, aspect, near, far);
        blender.BlendToMatrix(perspective, animationSpeed);

        // Clearing the face and then zoom stops pieces from being dragged again. A later
        // CubeZoomIn still sends its borders message but no longer changes the projection.
        DisableFace();

        orthoOn = false;

        isZoomEnable = false;

        SendMessage("OnLevelOver");
    }

    public void CubeZoomIn()
    {
        // The borders message is sent even when zoom is disabled; only the projection change and
        // orthoOn depend on isZoomEnable.
        SendMessage("DisableInnerCubeBorders"); // Disables the borders of its pieces of the cube's in face
        if(isZoomEnable)
        {
            blender.BlendToMatrix(ortho, animationSpeed);
            orthoOn = true;
        }
    }

    public void CubeZoomOut()
    {
        SendMessage("EnableInnerCubeBorders");
        blender.BlendToMatrix(perspective, animationSpeed);
        // With currentFace set to Unknown, SelectableComponent's face check fails, so no drag can
        // start until DetectFace runs again.
        DisableFace();

        orthoOn = false;
    }

    void DisableFace()
    {
        currentFace = CubemapFace.Unknown;
    }

    void DisableZoom()
    {
        isZoomEnable = false;
    }

    void EnableZoom()
    {
        isZoomEnable = true;
    }
}
