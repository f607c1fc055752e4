using UnityEngine;

/// <summary>
/// Data on a detection collider. CameraSystem.DetectFace reads it to learn which face is shown and
/// how that face is rotated.
/// </summary>
public class FaceRotationComponent : MonoBehaviour
{
    public CubemapFace cubemapFace;

    public FaceRotation faceRotation; //Clockwise

    public UpAxis upAxis; // which axis is the default up axis
}
