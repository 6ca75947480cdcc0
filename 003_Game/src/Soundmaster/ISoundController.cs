/*
 * Sound controller contract for refreshing UI, starting a world from its level pieces, entering
 * screen states and playing a subject at an origin.
 */
using UnityEngine;

namespace Soundmaster
{
    public interface ISoundController
    {
        void UpdateUI();
        void StartWorld(GameObject levelPiecesObject);
        void EnterScreen(ScreenStates id);
        void Play(string subject, GameObject origin);
    }
}
