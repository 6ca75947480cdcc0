/*
 * Builds cubic Bezier segments between two anchors that may sit in the scene or on a UI canvas.
 * CalculateSegment turns both inputs into world points and tangents through PreparePoint. It then
 * keeps the inputs, camera and distance inside the segment so point B can be prepared again later.
 * UI points are unprojected into the main camera's world space at a chosen depth.
 */
using UnityEngine;
using static UnityEngine.RectTransformUtility;

namespace QuadeVo.AtoB
{
    public static class AtoBUtiles
    {
        public static BezierSegment CalculateSegment(BesierPointInput inputPointA,BesierPointInput inputPointB, Camera mainCamera = null, float distance = 0f)
        {
            var pointA = PreparePoint(inputPointA,  mainCamera, distance);
            var pointB = PreparePoint(inputPointB, mainCamera, distance);
            return new BezierSegment(pointA, pointB, inputPointA, inputPointB, mainCamera, distance);
        }

        /// <summary>
        /// Picks position and tangent by case. A canvas point with a camera is projected, and its
        /// tangent lies one unit along the camera's forward axis. A canvas point without a camera
        /// keeps its raw position with an upward tangent. A scene point uses the Tangent transform
        /// when one is set, and otherwise the upward default.
        /// </summary>
        public static BesierPoint PreparePoint(BesierPointInput inputPoint, Camera mainCamera = null, float distance = 0f)
        {
            var position = inputPoint.Point.position;
            // Default tangent is one unit above the point. It is kept whenever neither branch
            // below replaces it.
            var tangent = position + Vector3.up;

            if (inputPoint.Canvas != null)
            {
                if (mainCamera != null)
                {
                    // Distance becomes the depth in front of the main camera. For example, with a
                    // distance of 5 the point lands 5 units along the camera ray through the
                    // element's screen position.
                    position = UiSpaceToMainCameraSpace(mainCamera, position, inputPoint.Canvas, distance);
                    tangent = position + mainCamera.transform.forward;
                }
            }
            else if (inputPoint.Tangent != null)
            {
                tangent = inputPoint.Tangent.position;
            }
            
            return new BesierPoint(position, tangent);
        }

        /// <summary>
        /// Logs an error and returns Vector3.zero when the camera is missing, or when a
        /// ScreenSpaceCamera canvas has no worldCamera. Other render modes, such as WorldSpace,
        /// fall through to Vector3.zero without a log.
        /// </summary>
        public static Vector3 UiSpaceToMainCameraSpace(Camera mainCamera, Vector3 point, Canvas canvas, float distanceFromCamera = 5)
        {
            if (mainCamera == null)
            {
                Debug.LogError("Main Camera Not Assigned");
                return Vector3.zero;
            }

            switch (canvas.renderMode)
            {
                case RenderMode.ScreenSpaceOverlay:
                    return GetTargetPointUiOverlay(mainCamera,point, distanceFromCamera);
                case RenderMode.ScreenSpaceCamera:
                    if (canvas.worldCamera == null)
                    {
                        Debug.LogError("Canvas World Camera Not Assigned");
                        return Vector3.zero;
                    }
                    return GetTargetPointUiCameraSpace(mainCamera,point,canvas.worldCamera, distanceFromCamera);
            }

            return Vector3.zero;
        }

        public static Vector3 GetTargetPointUiOverlay(Camera mainCamera, Vector3 point, float distanceFromCamera)
        {
            // On overlay canvases the element position already equals screen pixels, so x and y go
            // to the main camera directly with the depth as z.
            return mainCamera.ScreenToWorldPoint(new Vector3(point.x,point.y,distanceFromCamera));
        }
        
        public static Vector3 GetTargetPointUiCameraSpace(Camera mainCamera,Vector3 point, Camera uiCamera, float distanceFromCamera)
        {
            // On camera-space canvases the element's world position is first turned into screen
            // pixels by the UI camera, then unprojected by the main camera.
            var screenPoint = uiCamera.WorldToScreenPoint(point);
            return mainCamera.ScreenToWorldPoint(new Vector3(screenPoint.x,screenPoint.y,distanceFromCamera));
        }
    }
}
