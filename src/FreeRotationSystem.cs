/*
 * Rotates a camera pivot around a cube while the first touch drags, then snaps the pivot to the
 * nearest orientation that is a multiple of 90 degrees on every axis. The snap can add one extra
 * quarter turn after a short flick. The snap runs as a Slerp driven by localTime from 1 down to 0
 * in Update. When it ends, cameraSystem.DetectFace runs once. Dragging is blocked by isLock,
 * isPaused and isMouseLock, and per-direction flags zero out blocked drag components. These flags
 * are set through message handlers, mostly reached by SendMessage.
 */
using UnityEngine;

public class FreeRotationSystem : MonoBehaviour
{
    public Transform cameraPivot;

    public Transform leftReference;
    public Transform rightReference;
    public Camera mainCamera;

    public CubemapFace currentFace;
    
    /// <summary>
    /// Divided by the stored RefDif value in Start.
    /// </summary>
    public int rotationSensivity = 5000;
    public float animationSpeed = 3f;
    public bool zoomInAtStart;
    public bool isLock;

    public bool enableTweak = true;
    public bool enableFitAnimation = true;
    public float animationTweakTimeLimit = 0.1f;
    public float animationMinTweakDistance = 10f;
    public float animationMaxTweakDistance = 50f;

    public bool goLeft = true;
    public bool goRight = true;
    public bool goUp = true;
    public bool goDown = true;

    private bool isPaused;
    private bool isMouseLock;
    private bool isLevelOver;
    private bool buttonTrigger;

    private CameraSystem cameraSystem;

    private bool pressed;

    /// <summary>
    /// Snap progress: 1 means the release rotation (startQ) and 0 means the snapped target
    /// (targetQ).
    /// </summary>
    private float localTime;
    private Vector2 previousMouse;
    private Vector2 defMouse;
    private Vector2 swipeMouse;
    private float pressingTime;

    private Quaternion startQ;
    private Quaternion targetQ;

    private bool detectLock;

    void Awake()
    {
        cameraSystem = FindObjectOfType<CameraSystem>();
    }

    void Start()
    {
        CalculateReferenceDif();
        // Both rotations equal the current one, so the first idle frame's Slerp leaves the pivot
        // in place, and DetectFace then runs once.
        startQ = targetQ = cameraPivot.rotation;

        if(zoomInAtStart)
        {
            cameraSystem.CubeZoomIn();
        }
    }

    void Update()
    {
        // Only the first touch is tracked.
        if(!isLock && !isPaused && !isMouseLock && Input.touchCount > 0)
        {
            if(pressed == false)
            {
                if(Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    pressed = true;
                    OnDown();
                }
            }

            if(pressed == true)
            {
                if(Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
                {
                    pressed = false;
                    OnUp();
                }
            }
        }
        else if(pressed == true && Input.touchCount == 0)
        {
            // The finger went up while a lock hid its Ended phase.
            pressed = false;
            OnUp();
        }

        if(pressed == true && !isPaused && !isMouseLock)
        {
            OnPressing();
        }
        else
        {
            if(!isLevelOver)
            {
                if(localTime >= 0f)
                {
                    // For example, with animationSpeed 3 at 60 fps, localTime drops by 0.05 per
                    // frame, so the snap takes about 20 frames.
                    localTime -= Time.deltaTime * animationSpeed;
                    cameraPivot.rotation = Quaternion.Slerp(targetQ,startQ,localTime);
                }
                else
                {
                    // detectLock limits DetectFace to once per snap; OnUp clears it when a new
                    // snap starts.
                    if(!detectLock)
                    {
                        cameraSystem.DetectFace();
                        detectLock = true;
                    }
                }
            }
        }
    }

    // Enable Fit Animation
    void EnableFitAnimation()
    {
        enableFitAnimation = true;
    }

    // Disable Fit Animation
    void DisableFitAnimation()
    {
        enableFitAnimation = false;
    }

    // Play Fit Animation
    void PlayFitAnimation()
    {
        // Reuses OnUp, so this also zooms in and sends OnFreeRotationsStarts with false.
        OnUp();
    }

    // Set Camera Rotation
    void SetCameraRotation(Quaternion _rotation)
    {
        targetQ = _rotation;
    }

    // Set Face Rotation
    void SetFaceRotation(FaceRotationComponent _faceRotationComponent)
    {
        currentFace = _faceRotationComponent.cubemapFace;
    }

    // On Piece Drag
    void OnPieceDrag()
    {
        isLock = true;
    }

    // On Piece Drop
    void OnPieceDrop()
    {
        isLock = false;
    }
    
    // On Pause Mode
    void OnPauseMode(bool _isPaused)
    {
        isPaused = _isPaused;
    }

    // Calculate Reference Dif
    void CalculateReferenceDif()
    {
        float refDif = PlayerPrefs.GetFloat("RefDif");
        // For example, 5000 with a RefDif of 2 becomes 2500.
        rotationSensivity = Mathf.RoundToInt(rotationSensivity / refDif);
    }

    // On Level Over
    void OnLevelOver()
    {
        isLevelOver = true;
    }

    // Set Mouse Lock
    void SetMouseLock(bool _isMouseLock)
    {
        isMouseLock = _isMouseLock;
    }

    // Set Pause Lock
    public void SetPauseLock(bool _isPaused)
    {
        isPaused = _isPaused;
    }

    // Lock a Direction
    void LockDirection(Vector2 direction)
    {
        // Only the four exact unit vectors match; any other vector changes nothing.
        if(direction == Vector2.left)
        {
            goLeft = false;
        }
        else if(direction == Vector2.right)
        {
            goRight = false;
        }
        else if(direction == Vector2.up)
        {
            goUp = false;
        }
        else if(direction == Vector2.down)
        {
            goDown = false;
        }
    }

    // Lock All Directions
    void LockDirections()
    {
        goLeft = false;
        goRight = false;
        goUp = false;
        goDown = false;
    }

    // Unlock a Direction
    void UnlockDirection(Vector2 direction)
    {
        if(direction == Vector2.left)
        {
            goLeft = true;
        }
        else if(direction == Vector2.right)
        {
            goRight = true;
        }
        else if(direction == Vector2.up)
        {
            goUp = true;
        }
        else if(direction == Vector2.down)
        {
            goDown = true;
        }
    }

    // Unlock All Directions
    void UnlockDirections()
    {
        goLeft = true;
        goRight = true;
        goUp = true;
        goDown = true;
    }

    // On Down Method
    void OnDown()
    {
        previousMouse = Input.GetTouch(0).position;
        swipeMouse = Vector2.zero;
        pressingTime = 0f;
        cameraSystem.CubeZoomOut();
        // Sent to this GameObject so other components can react to the start of a drag.
        SendMessage("OnFreeRotationsStarts",true);
    }

    // On Up Method
    void OnUp()
    {
        // With the fit animation off, the pivot stays where it was released, and no snap or
        // DetectFace follows.
        if(enableFitAnimation)
        {
            localTime = 1f;
            detectLock = false;
            startQ = cameraPivot.rotation;

            // Each Euler angle is rounded to 0, 90, 180 or 270 by GetNormalAngle.
            targetQ = Quaternion.Euler(GetNormalAngle(cameraPivot.eulerAngles.x),GetNormalAngle(cameraPivot.eulerAngles.y),GetNormalAngle(cameraPivot.eulerAngles.z));
            defMouse = swipeMouse;

            // A flick is a press lasting at most animationTweakTimeLimit (0.1 s), with total
            // travel inside animationMaxTweakDistance (50 px) on both axes.
            if(enableTweak && pressingTime <= animationTweakTimeLimit && Mathf.Abs(defMouse[0]) <= animationMaxTweakDistance && Mathf.Abs(defMouse[1]) <= animationMaxTweakDistance)
            {
                // Horizontal flick: the larger component must also reach
                // animationMinTweakDistance. For example, a travel of (30, 5) adds +90 degrees
                // about Y, the same axis used for horizontal drags.
                if(Mathf.Abs(defMouse[0]) > Mathf.Abs(defMouse[1]) && Mathf.Abs(defMouse[0]) >= animationMinTweakDistance)
                {
                    targetQ = targetQ * Quaternion.Euler(0f,Mathf.Sign(defMouse[0]) * 90f,0f);
                }
                else if(Mathf.Abs(defMouse[0]) < Mathf.Abs(defMouse[1]) && Mathf.Abs(defMouse[1]) >= animationMinTweakDistance)
                {
                    // Vertical flick: adds a quarter turn about Z, with the sign flipped to match
                    // the -Z axis used for vertical drags.
                    targetQ = targetQ * Quaternion.Euler(0f,0f,Mathf.Sign(defMouse[1]) * -90f);
                }
            }

            cameraSystem.CubeZoomIn();
        }

        SendMessage("OnFreeRotationsStarts",false);
    }

    // On Pressing Method
    void OnPressing()
    {
        Vector2 inputPosition = Input.GetTouch(0).position;
        defMouse = inputPosition - previousMouse;

        // Zeroes any component that moves toward a locked direction; a zero component takes the
        // negative branch, which leaves it at zero.
        defMouse = defMouse.x > 0f ? new Vector2(defMouse.x * (goRight ? 1 : 0),defMouse.y) : new Vector2(defMouse.x * (goLeft ? 1 : 0),defMouse.y);
        defMouse = defMouse.y > 0f ? new Vector2(defMouse.x,defMouse.y * (goUp ? 1 : 0)) : new Vector2(defMouse.x,defMouse.y * (goDown ? 1 : 0));

        // Rotation in degrees equals pixel delta × frame time × rotationSensivity, so the result
        // depends on the frame rate.
        cameraPivot.Rotate(new Vector3(0,1f,0),defMouse.x * Time.deltaTime * rotationSensivity);
        cameraPivot.Rotate(new Vector3(0,0,-1f),defMouse.y * Time.deltaTime * rotationSensivity);

        previousMouse = inputPosition;
        // swipeMouse sums the masked deltas since OnDown, for the flick test in OnUp.
        swipeMouse += defMouse;
        pressingTime += Time.deltaTime;
    }

    /// <summary>
    /// Euler angles from Unity lie in 0 to 360. Each band of 90 degrees maps to its centre
    /// multiple, for example 100 → 90, 40 → 0 and 350 → 0.
    /// </summary>
    float GetNormalAngle(float angle)
    {
        float newAngle = angle%360;

        if(45f < newAngle && newAngle <= 135f)
        {
            return 90f;
        }
        else if(135f < newAngle && newAngle <= 225f)
        {
            return 180f;
        }
        else if(225f < newAngle && newAngle <= 315f)
        {
            return 270f;
        }
        else
        {
            return 0f;
        }
    }
}
