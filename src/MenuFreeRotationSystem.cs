/*
 * Spins a menu cube around the Y axis when it is idle, and lets the first touch drag-rotate it
 * with sensitivity scaled as in gameplay, with no snap afterwards. rotationSpeed keeps its
 * inspector value for the first 3 seconds, then ramps from 0 to 1 over 3 more seconds. Start also
 * gives every object tagged as a cube border the chosen border colour. Pausing stops drag rotation
 * but not the idle spin.
 */
using System.Collections;
using UnityEngine;

public class MenuFreeRotationSystem : MonoBehaviour
{
    public Transform cameraPivot;
    public Transform cubePivot;

    /// <summary>
    /// Divided by the stored RefDif value and rounded in Start.
    /// </summary>
    public float rotationSensivity = 5000f;

    public Color borderColor;

    public bool isLock;
    public float rotationSpeed;
    public bool isPaused;
    public bool isMouseLock;
    private bool pressed;

    private float localTime;
    private Vector2 previousMouse;
    private Vector2 defMouse;
    private float pressingTime;

    void Start()
    {
        CalculateReferenceDif();
        SetBorderColor();
        StartRotation();
    }

    void Update()
    {
        // isPaused is not checked here; it only blocks OnPressing below.
        if(!isLock && !isMouseLock && Input.touchCount > 0)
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
                }
            }
        }
        else if(Input.touchCount == 0)
        {
            // The finger went up while a lock hid its Ended phase.
            pressed = false;
        }

        if(pressed == true && !isMouseLock && !isPaused)
        {
            OnPressing();
        }
        else
        {
            // Runs whenever no drag is active, including while paused.
            RotateCube();
        }
    }

    void StartRotation()
    {
        StartCoroutine(SpeedUpSequence(3f));
    }

    public void SetFreeRotationLock(bool _isLock)
    {
        isLock = _isLock;
    }

    void RotateCube()
    {
        // At rotationSpeed 1, this is 20 degrees per second.
        cameraPivot.Rotate(new Vector3(0,1f,0) * Time.deltaTime * 20 * rotationSpeed);
    }

    void OnDown()
    {
        previousMouse = Input.GetTouch(0).position;
        pressingTime = 0f;
    }

    // Disable Inputs
    void DisableInputs()
    {
        isPaused = true;
    }

    // Enable Inputs
    void EnableInputs()
    {
        isPaused = false;
    }

    // Set Mouse Lock
    void SetMouseLock(bool _isMouseLock)
    {
        isMouseLock = _isMouseLock;
    }

    // Calculate Reference Difference to set Rotation Sensivity
    void CalculateReferenceDif()
    {
        float refDif = PlayerPrefs.GetFloat("RefDif");
        rotationSensivity = Mathf.Round(rotationSensivity / refDif);
    }

    void OnPressing()
    {
        Vector2 inputPosition = Input.GetTouch(0).position;
        defMouse = inputPosition - previousMouse;
        
        cameraPivot.Rotate(new Vector3(0,1f,0),defMouse.x * Time.deltaTime * rotationSensivity);
        cameraPivot.Rotate(new Vector3(0,0,-1f),defMouse.y * Time.deltaTime * rotationSensivity);

        previousMouse = inputPosition;
        pressingTime += Time.deltaTime;
    }

    /// <summary>
    /// Every object with one of the six border tags must have a Renderer, and its material is
    /// expected to expose a _BorderColor property.
    /// </summary>
    void SetBorderColor()
    {
        GameObject[] posXBorders = GameObject.FindGameObjectsWithTag("BorderPosX");
        GameObject[] posYBorders = GameObject.FindGameObjectsWithTag("BorderPosY");
        GameObject[] posZBorders = GameObject.FindGameObjectsWithTag("BorderPosZ");
        
        GameObject[] negXBorders = GameObject.FindGameObjectsWithTag("BorderNegX");
        GameObject[] negYBorders = GameObject.FindGameObjectsWithTag("BorderNegY");
        GameObject[] negZBorders = GameObject.FindGameObjectsWithTag("BorderNegZ");

        foreach(GameObject posXBorder in posXBorders)
        {
            posXBorder.GetComponent<Renderer>().material.SetColor("_BorderColor",borderColor);
        }

        foreach(GameObject posYBorder in posYBorders)
        {
            posYBorder.GetComponent<Renderer>().material.SetColor("_BorderColor",borderColor);
        }
        
        foreach(GameObject posZBorder in posZBorders)
        {
            posZBorder.GetComponent<Renderer>().material.SetColor("_BorderColor",borderColor);
        }

        foreach(GameObject negXBorder in negXBorders)
        {
            negXBorder.GetComponent<Renderer>().material.SetColor("_BorderColor",borderColor);
        }
        
        foreach(GameObject negYBorder in negYBorders)
        {
            negYBorder.GetComponent<Renderer>().material.SetColor("_BorderColor",borderColor);
        }

        foreach(GameObject negZBorder in negZBorders)
        {
            negZBorder.GetComponent<Renderer>().material.SetColor("_BorderColor",borderColor);
        }
    }

    IEnumerator SpeedUpSequence(float speedUpTime)
    {
        // Always waits 3 seconds, whatever speedUpTime is.
        for(float t = 0.0f; t < 1.0f; t += Time.deltaTime / 3f)
        {
            yield return null;
        }

        for(float t = 0.0f; t < 1.0f; t += Time.deltaTime / speedUpTime)
        {
            // Rises linearly; with speedUpTime 3, rotationSpeed reaches about 0.5 after 1.5
            // seconds.
            rotationSpeed = t;
            yield return null;
        }
        
        // The loop stops just short of 1, so the final speed is set exactly.
        rotationSpeed = 1.0f;
    }
}
