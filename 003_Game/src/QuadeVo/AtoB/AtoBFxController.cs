/*
 * Spawns batches of items and animates them along a Bezier segment. StartAtoB creates the
 * requested number of inactive items at the segment's point A, records them in _allItems, and
 * starts a coroutine from AnimationUtils.StartAnimationProcesses with ReleaseItem as its release
 * callback. StopAtoB stops every coroutine on this component and releases each remaining item.
 * CreateItem and ReleaseItem are virtual, so subclasses can change how items are created and
 * disposed of.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace QuadeVo.AtoB
{
    public class AtoBFxController : MonoBehaviour
    {
        [SerializeField] private Camera _mainCamera;
        public Camera MainCamera => _mainCamera;
        [SerializeField] private float _distanceFromCamera = 5;
        public float DistanceFromCamera => _distanceFromCamera;
        [SerializeField] private ItemsBodies _bodies;
        [SerializeField] private AtoBItem _itemBasePrefab;
        private List<AtoBItem> _allItems = new List<AtoBItem>();

        public void StartAtoB(int count, string type, BezierSegment segment, MotionData motionData, bool reverse = false, System.Action onCompleteItem = null, System.Action onCompleteAllItems = null)
        {
            // Slots for items that could not be created stay null and are also added to _allItems;
            // StopAtoB skips them.
            var items = GetItems(count, type, segment.PointA.Point, _itemBasePrefab);
            _allItems.AddRange(items.ToList());
            StartCoroutine(AnimationUtils.StartAnimationProcesses(items, segment, motionData, this, ReleaseItem, reverse, onCompleteItem, onCompleteAllItems));
        }

        public void StopAtoB()
        {
            // Stops the coroutines of every batch started on this component, not just one.
            StopAllCoroutines();
            // Iterates over a copy, because ReleaseItem removes entries from _allItems during the
            // loop.
            var items = _allItems.ToArray();
            foreach (var item in items)
            {
                if (item != null)
                {
                    ReleaseItem(item);
                }
            }
        }

        private AtoBItem[] GetItems(int count, string type, Vector3 pos, AtoBItem itemBasePrefab)
        {
            List<AtoBItem> result = new List<AtoBItem>();

            for (int i = 0; i < count; i++)
            {
                var item = CreateItem(itemBasePrefab, pos, type);
                if (item != null)
                {
                    item.gameObject.SetActive(false);
                }
                result.Add(item);
            }

            return result.ToArray();
        }

        protected virtual AtoBItem CreateItem(AtoBItem itemBodyPrefab, Vector3 startPosition, string type)
        {
            // An unknown type yields no body, and then nothing is instantiated.
            var itemBody = _bodies.GetBody(type);
            
            if(itemBody == null)
            {
                return null;
            }

            var item = Instantiate(itemBodyPrefab.gameObject, startPosition, Quaternion.identity);
            item.transform.localScale = Vector3.one;
            var atoComponent = item.GetComponent<AtoBItem>();
            if(atoComponent != null)
            {
                atoComponent.InitBody(itemBody);
            }

            // Null if the prefab has no AtoBItem component; the instantiated object still exists.
            return atoComponent;
        }

        protected virtual void ReleaseItem(AtoBItem item)
        {
            _allItems.Remove(item);
            // Removing the item from the list before destroying it keeps StopAtoB from releasing
            // it a second time.
            Destroy(item.gameObject);
        }
    }
}
