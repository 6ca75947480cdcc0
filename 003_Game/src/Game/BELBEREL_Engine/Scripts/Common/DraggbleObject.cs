/*
 * Turns EventSystem pointer-down and click callbacks into C# events carrying the sender. The
 * events fire only while IsTappable is true, which subclasses can override; by default it is
 * always true.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    public class DraggbleObject : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
    {
        public event Action<DraggbleObject> Clicked;
        public event Action<DraggbleObject> PointerDown;

        protected virtual bool IsTappable => true;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (IsTappable)
            {
                PointerDown?.Invoke(this);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsTappable)
            {
                Clicked?.Invoke(this);
            }
        }
    }
}
