/*
 * UI manager contract: star-arrival events carry an int, the level-complete animation is awaitable
 * and stops via a CancellationToken, plus hint, gradient and exit controls.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public interface IGameUIManager
{
    event Action<int> StarArrived;
        
    Task ShowLevelCompleteAnimation(CancellationToken stopToken);
    void ShowDecorationHint(bool isShow);
    void SetGradientBottomColor(Color gradient);
    void ExitGame();
}
