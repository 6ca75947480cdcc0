/*
 * Left/Right direction enum plus a navigation bar view that raises clicks with a direction and
 * holds the world title, gallery flag and notify-indicator visibility.
 */
using System;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    public enum NavigationButtonSign
    {
        Left,
        Right
    }
    
    public interface IWorldNavigationBarView : IView
    {
        event Action<NavigationButtonSign> NavigationButtonClicked;
        
        string WorldTitle { get; set; }
        bool IsGallery { get; set; }
        bool IsVisibleNotifyIndicator { get; set; }
    }
}
