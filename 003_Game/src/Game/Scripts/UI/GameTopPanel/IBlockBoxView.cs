/*
 * Energy box view with a time text, an energy count, a next-energy timer update and a request for
 * more.
 */
using System;

namespace Game.Scripts.UI.GameTopPanel
{
    public interface IBlockBoxView
    {
        event Action AddMoreCoinsClicked;
        
        string TimeValue { get; set; } 
        int BlockEnergyAmount { get; set; }
        void UpdateNextEnergyTimer(TimeSpan timeSpan);
    }
}
