/*
 * Base for popups that move themselves onto the deepest active camera on the UI layer.
 * AttachToActiveUICam measures how far the children reach toward the camera, then reparents
 * through SetParent and centres the popup just past the near plane. It pushes the popup back so
 * all children stay behind that point, and calls SetScale when the UI root's manual height differs
 * from DefaultManualHeight.
 */
using UnityEngine;

public abstract class BasePopup : MonoBehaviour
{
    protected Transform _cachedTransform;

    protected Transform CachedTransform
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }

            return _cachedTransform;
        }
    }

    /// <summary>
    /// With a root manual height of 2272 the scale factor is 2272 / 1136 = 2.
    /// </summary>
    protected virtual float DefaultManualHeight { get { return 1136f; } }
    protected virtual float DistanceToNearPlane { get { return 0.03f; } }

    /// <summary>
    /// Find the active camera (searchs for camera with highest depth)
    /// Attaches the popup to this camera, position it with the near clip plane in mind and scale it to the same scale as the root
    /// Returns false if UI camera was not found
    /// </summary>
    public bool AttachToActiveUICam()
    {
        Camera highestUICam = null;
        foreach (Camera cam in Camera.allCameras)
        {
            if (highestUICam == null)
                highestUICam = cam;

            if ((cam.gameObject.activeInHierarchy) && (cam.gameObject.layer == GameConst.kGameUILayer) && (cam.depth > highestUICam.depth))
                highestUICam = cam;
        }

        if (highestUICam == null)
            return false;

        // Tracks the most negative child z, starting from 0: a child at -5 gives -5, and children
        // all at z >= 0 leave it at 0.
        float highestLocalZ = 0;

        for (int i = 0; i < CachedTransform.childCount; i++)
        {
            Transform child = CachedTransform.GetChild(i);
            if (child.localPosition.z < highestLocalZ)
                highestLocalZ = child.localPosition.z;
        }

        SetParent(highestUICam.transform);

        Vector3 newPosition = highestUICam.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, highestUICam.nearClipPlane + DistanceToNearPlane));

        CachedTransform.position = newPosition;

        Vector3 popupLocalPosition = CachedTransform.localPosition;
        // Moves the popup back by that depth plus one: -5 gives z += 6, and 0 gives z += 1.
        popupLocalPosition.z -= highestLocalZ - 1;
        CachedTransform.localPosition = popupLocalPosition;

        UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(highestUICam.gameObject);

        if (uiRoot != null && uiRoot.manualHeight != DefaultManualHeight)
        {
            float scaleFactor = uiRoot.manualHeight / DefaultManualHeight;
            SetScale(scaleFactor);
        }

        return true;
    }

    protected virtual void SetParent(Transform parentTransform)
    {
        Vector3 oldPosition = CachedTransform.localPosition;
        Vector3 oldScale = CachedTransform.localScale;

        // Assigning parent keeps the world transform, so local values are set again afterwards: x
        // and y go to zero, z and the previous local scale are kept, and rotation resets.
        CachedTransform.parent = parentTransform;

        CachedTransform.localPosition = new Vector3(0, 0, oldPosition.z);
        CachedTransform.localRotation = Quaternion.identity;
        CachedTransform.localScale = oldScale;
    }

    protected virtual void SetScale(float scaleFactor)
    {
        CachedTransform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
    }
}
