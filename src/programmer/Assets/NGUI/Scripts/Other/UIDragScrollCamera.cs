using UnityEngine;

/// <summary>
/// Attaching this script to a window will let you scroll its contents by dragging on it.
/// This is meant to be used with a Camera as opposed to using a Panel. Panels are much easier to work with.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Interaction/Drag Scroll Camera")]
public class UIDragScrollCamera : MonoBehaviour
{
    /// <summary>
    /// Scroll view that will be dragged by the script.
    /// </summary>

    public UIDraggableScrollCamera draggableCamera;

    /// <summary>
    /// Find the draggable camera in the parents when none is set.
    /// </summary>

    protected virtual void Awake ()
    {
        // Parents are searched only when nothing is assigned. ScrollableRenderer.UIDragCameraRef
        // may overwrite this later.
        if (draggableCamera == null)
            draggableCamera = NGUITools.FindInParents<UIDraggableScrollCamera>(gameObject);
    }

    protected virtual void OnPress (bool isPressed)
    {
        if (enabled && NGUITools.GetActive(gameObject) && draggableCamera != null)
            draggableCamera.Press(isPressed);
    }

    protected virtual void OnDrag (Vector2 delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && draggableCamera != null)
            draggableCamera.Drag(delta);
    }

    protected virtual void OnScroll (float delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && draggableCamera != null)
            draggableCamera.Scroll(delta);
    }


    protected virtual void OnDragStart()
    {

        if (enabled && NGUITools.GetActive(gameObject) && draggableCamera != null)
        {
            // When the scroll names a swap object, the current touch is handed to that object, so
            // later drag events go to it. The viewport's camera becomes the pressed camera.
            if (draggableCamera.ScrollRef.m_SwapDragScrollObject != null)
            {
                var l_NewDrag = draggableCamera.ScrollRef.m_SwapDragScrollObject.gameObject;
                UICamera.currentTouch.pressedCam = draggableCamera.ScrollRef.ViewPort.sourceCamera;
                UICamera.currentTouch.pressed = l_NewDrag;
                UICamera.currentTouch.dragged = l_NewDrag;
                UICamera.currentTouch.current = l_NewDrag;
                UICamera.currentTouch.last = l_NewDrag;
            }
        }
    }
}
