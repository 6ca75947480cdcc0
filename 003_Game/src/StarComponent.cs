/*
 * Shows a row of stars where star i is lit when count > i. Example: count 1 with recommendedAmount
 * 3 lights star 0 and marks stars 1 and 2 as recommended.
 */
using UnityEngine;

public class StarComponent : MonoBehaviour
{
    [SerializeField] private StarView[] _starView;
    
    public void SetActiveStars(int count, bool playSound = false, int recommendedAmount = 0)
    {
        for(int i = 0; i < _starView.Length; i++)
        {
            var star = _starView[i];
            bool newState = count > i;
            bool isRecommended = recommendedAmount > 0 && recommendedAmount > i && !newState;
            star.SetActive(newState, playSound, isRecommended);
        }
    }
}
