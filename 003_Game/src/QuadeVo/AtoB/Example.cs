/*
 * Scene demo that fires a flight effect between two anchors. Start replaces the serialized
 * controller with the first AtoBFxController found in the scene, so StartFx must run after Start.
 * StartFx builds the segment using overrideCamera when it is set and otherwise the controller's
 * MainCamera, at the controller's depth. It then passes the count, the body name from the enum
 * (for example "Coins"), preset data, the reverse flag and two callbacks.
 */
using UnityEngine;

namespace QuadeVo.AtoB
{
    public class Example : MonoBehaviour
    {
        [SerializeField] private BodyType _type;
        [SerializeField] private int Count;
        
        [SerializeField] private MotionPresetScriptable _motionPreset;

        [SerializeField] private BesierPointInput _inputPointA;
        [SerializeField] private BesierPointInput _inputPointB;
        [SerializeField] private bool _reverse;
        
        [SerializeField] private Animator _anim;
        [SerializeField] private string _trigger;
        
        [SerializeField] private AtoBFxController _controller;
        [SerializeField] private Camera overrideCamera;

        private BezierSegment _segment;

        private void Start()
        {
            _controller = FindObjectOfType<AtoBFxController>();
        }
        
        public void StartFx()
        {
            _segment = AtoBUtiles.CalculateSegment(_inputPointA,_inputPointB,overrideCamera==null? _controller.MainCamera:overrideCamera,_controller.DistanceFromCamera);
            _controller.StartAtoB(Count,_type.ToString(),_segment,
                _motionPreset.Data,_reverse, OnCompleteItem, OnCompleteAllItems);
        }
        
        public void OnCompleteItem()
        {
        }
        
        /// <summary>
        /// Fires the animator trigger only when an Animator is assigned.
        /// </summary>
        public void OnCompleteAllItems()
        {
            if (_anim != null) {
                _anim.SetTrigger(_trigger);
              
            }
           
        }
    }
}
