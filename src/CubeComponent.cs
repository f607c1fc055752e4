/*
 * Forwards press and release on this child cube to the SelectableComponent on its parent
 * transform, until DisableCube switches the cube off. The parent component is looked up once in
 * Start.
 */
using UnityEngine;

public class CubeComponent : MonoBehaviour
{
    private SelectableComponent parentSelectableComponent;
    
    public bool isActivated = true;

    void Start()
    {
        parentSelectableComponent = transform.parent.GetComponent<SelectableComponent>();
    }

    public void DisableCube()
    {
        // Nothing in this class sets isActivated back to true.
        isActivated = false;
    }
    
    public void SelectPiece()
    {
        if(isActivated)
        {
            parentSelectableComponent.MouseDownOnChild();
        }
    }

    public void DeselectPiece()
    {
        if(isActivated)
        {
            parentSelectableComponent.MouseUpOnChild();
        }
    }
}
