/*
 * Keeps one swappable body model: InitBody removes every child of BodyHolder, then spawns the
 * prefab as its child at the holder's position and rotation.
 */
using UnityEngine;

namespace QuadeVo.AtoB
{
    public class AtoBItem : MonoBehaviour
    {
        public Transform RotationOffset;
        public Transform BodyHolder;
        public void InitBody(GameObject prefab)
        {
            ClearHolder();
            Instantiate(prefab, BodyHolder.position, BodyHolder.rotation,BodyHolder);
        }
        void ClearHolder()
        {
           // Walks backwards so that indexes of children still to be visited stay valid.
           for (int i=BodyHolder.childCount-1;i>=0;i--) {
               Destroy(BodyHolder.GetChild(i).gameObject);
            }
        }
    }
}
