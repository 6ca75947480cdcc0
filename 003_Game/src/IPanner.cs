/*
 * Camera panning contract for resetting position and zoom and for entering game mode.
 */
using UnityEngine;

public interface IPanner
{
    void ResetPosition();
    void ResetZoom();
    void EnteredGameMode();
}
