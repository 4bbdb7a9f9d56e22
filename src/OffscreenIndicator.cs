/*
 * Makes this object follow targetObject at a fixed offset: Start stores the child Camera's
 * position minus the point where its viewport centre meets the plane y = 0, and Update adds that
 * offset to the target's position.
 */
using UnityEngine;
using UnityEngine.UI;

public class OffscreenIndicator : MonoBehaviour
{
    public GameObject targetObject;
    public Vector2 guiOffset;

    Camera offscreenCamera;
    Vector3 groundCamOffset;

    Image offscreenImage;

    Vector3 GetWorldPosAtViewportPoint(float vx, float vy)
    {
        Vector3 sp = new Vector3(vx, vy, 0);

        Ray ray = offscreenCamera.ViewportPointToRay(sp);
        Plane p = new Plane(Vector3.up, Vector3.zero);
        // The camera's centre ray must cross y = 0 ahead of it, since the point is taken at t
        // either way.
        p.Raycast(ray, out float t);

        return ray.GetPoint(t);
    }

    // Start is called before the first frame update
    void Start()
    {
        offscreenCamera = this.transform.Find("Camera").GetComponent<Camera>();
        offscreenImage = this.transform.Find("Canvas").Find("Image").GetComponent<Image>();
        
        var offscreenImageTransform = offscreenImage.rectTransform.transform;
        var offscreenImagePosition = offscreenImageTransform.position;
        // Set overwrites all three components, so the image goes to guiOffset in world x and y
        // with z 0.
        offscreenImagePosition.Set(guiOffset.x, guiOffset.y, 0);
        offscreenImageTransform.position = offscreenImagePosition;
        
        Vector3 groundCenter = GetWorldPosAtViewportPoint(0.5f, 0.5f);
        groundCamOffset = offscreenCamera.transform.position - groundCenter;
    }

    void UpdateCameraTransform()
    {
        transform.position = targetObject.transform.position + groundCamOffset;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateCameraTransform();
    }
}
