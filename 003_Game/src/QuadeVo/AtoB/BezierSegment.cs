/*
 * Cubic Bezier curve whose control points, in order, are PointA.Point, PointA.Tangent,
 * PointB.Tangent and PointB.Point. Progress 0 yields A's point and 1 yields B's point. Values
 * outside 0..1 extrapolate because every lerp is unclamped.
 */
using UnityEngine;

namespace QuadeVo.AtoB
{
    public class BezierSegment
    {
        /// <summary>
        /// Look-ahead step in progress units that EvaluateRotation uses to sample a direction.
        /// </summary>
        private const float PROGRESS_OFFSET = 0.05f;
        
        private BesierPoint _pointA;
        public BesierPoint PointA => _pointA;
        private BesierPoint _pointB;
        public BesierPoint PointB => _pointB;

        private BesierPointInput _inputPointA;
        private BesierPointInput _inputPointB;

        private Camera _mainCamera;
        private float _distance;

        /// <summary>
        /// Leaves both points null, so they must be assigned before evaluating.
        /// </summary>
        public BezierSegment() {}
        public BezierSegment(BesierPoint pointA, BesierPoint pointB)
        {
            _pointA = pointA;
            _pointB = pointB;
        }
        public BezierSegment(BesierPoint pointA, BesierPoint pointB,BesierPointInput inputPointA,BesierPointInput inputPointB, Camera mainCamera, float distance)
        {
            _pointA = pointA;
            _pointB = pointB;
            
            _inputPointA = inputPointA;
            _inputPointB = inputPointB;
            _mainCamera = mainCamera;
            _distance = distance;
        }

        public BezierSegment(Vector3 pointA,Vector3 tangentA, Vector3 pointB, Vector3 tangentB)
        {
            _pointA = new BesierPoint(pointA, tangentA);
            _pointB = new BesierPoint(pointB, tangentB);
        }

        /// <summary>
        /// Forward points from the sample at progress + 0.05 back to the sample at progress, which
        /// is opposite to the direction of increasing progress.
        /// </summary>
        public Quaternion EvaluateRotation(float progress) =>
            Quaternion.LookRotation(EvaluatePosition(progress) - EvaluatePosition(progress + PROGRESS_OFFSET));

        /// <summary>
        /// Recomputes B from its stored input, camera and distance so a moving target or camera is
        /// followed. It needs the inputs stored by the six-argument constructor, because the other
        /// constructors leave them null.
        /// </summary>
        public void UpdatePointB() => _pointB =  AtoBUtiles.PreparePoint(_inputPointB, _mainCamera, _distance);
            
        
        /// <summary>
        /// De Casteljau evaluation by repeated lerps. At progress 0.5 the result is 0.125·A +
        /// 0.375·A.Tangent + 0.375·B.Tangent + 0.125·B.
        /// </summary>
        public Vector3 EvaluatePosition(float progress)
        {
            Vector3 a = Vector3.LerpUnclamped(_pointA.Point, _pointA.Tangent, progress);
            Vector3 b = Vector3.LerpUnclamped(_pointA.Tangent, _pointB.Tangent, progress);
            Vector3 c = Vector3.LerpUnclamped(_pointB.Tangent, _pointB.Point, progress);
            Vector3 d = Vector3.LerpUnclamped(a, b, progress);
            Vector3 e = Vector3.LerpUnclamped(b, c, progress);
            return Vector3.LerpUnclamped(d, e, progress);
        }
    }
}
