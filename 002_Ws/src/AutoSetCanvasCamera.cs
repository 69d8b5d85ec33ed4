/*
 * Assigns a camera to the Canvas on the same GameObject when the component starts and whenever its
 * inspector values change. It acts only while the canvas has no world camera yet. The Main camera
 * is found by the MainCamera tag and the other two by exact GameObject name. If no matching object
 * or Camera component is found, the canvas is left unchanged.
 */
using UnityEngine;

public class AutoSetCanvasCamera : MonoBehaviour
{
    /// <summary>
    /// Unityが保持している物に限る
    /// </summary>
    public enum TargetCamera
    {
        Main,
        Mid,
        Front,
    }

    [SerializeField]
    TargetCamera target;

    /// <summary>
    /// Exact names passed to GameObject.Find. A scene camera with a different name is not found,
    /// and the canvas then keeps no camera.
    /// </summary>
    readonly string TARGET_MID_CAMERA = "MidCamera";
    readonly string TARGET_FRONT_CAMERA = "FrontCamera";

    private void Start()
    {
        SetTargetCamera();
    }

    private void OnValidate()
    {
        // OnValidate runs in the editor when a serialized value changes, so choosing a target
        // assigns the camera without entering play mode. Once worldCamera is set, a later change
        // of target does nothing until worldCamera is cleared.
        SetTargetCamera();
    }

    public void SetTargetCamera()
    {
        var canvas = GetComponent<Canvas>();
        // A camera that is already assigned is never overwritten, and an object without a Canvas
        // is ignored.
        if (canvas == null || canvas.worldCamera != null)
        {
            return;
        }

        var targetCamera = FindTargetCamera(target);
        if (targetCamera)
        {
            Debug.Log("SetTargetCamera Scene:[" + gameObject.scene.name + "] Camera:[" + targetCamera.name + "] " + (transform.parent != null ? transform.parent.name : "<root>"));
            canvas.worldCamera = targetCamera;
        }
    }

    Camera FindTargetCamera(TargetCamera target)
    {
        GameObject targetObject = null;
        switch (target)
        {
            case TargetCamera.Main:
                targetObject = GameObject.FindWithTag("MainCamera");
                break;

            case TargetCamera.Mid:
                targetObject = GameObject.Find(TARGET_MID_CAMERA);
                break;

            case TargetCamera.Front:
                targetObject = GameObject.Find(TARGET_FRONT_CAMERA);
                break;
        }

        // Returns null both when no object was found and when the object has no Camera component.
        return targetObject ? targetObject.GetComponent<Camera>() : null;
    }
}
