/*
 * Plain serializable data for Bezier endpoints. BesierPoint stores world positions for the point
 * and its tangent control. BesierPointInput stores the source transforms and an optional Canvas.
 */
using System;
using UnityEngine;

namespace QuadeVo.AtoB
{
    [Serializable]
    public class BesierPoint
    {
        public Vector3 Point;
        public Vector3 Tangent;
        public BesierPoint() { }
        public BesierPoint(Vector3 point, Vector3 tangent)
        {
            Point = point;
            Tangent = tangent;
        }
        /// <summary>
        /// Copies both transform positions once, so the Tangent transform must be assigned. The
        /// Canvas is ignored here.
        /// </summary>
        public BesierPoint(BesierPointInput point)
        {
            Point = point.Point.position;
            Tangent = point.Tangent.position;
        }
    }

    [Serializable]
    public class BesierPointInput
    {
        public Transform Point;
        public Transform Tangent;
        public Canvas Canvas;
    }
}
