using Game.BELBEREL_Engine.Scripts.Common;

public interface IGalleryView : IView, ICloseView
{
    void UpdateGallery();
}
