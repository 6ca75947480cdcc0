/*
 * Contract whose single method returns a string for a saved shareable photo.
 */
using UnityEngine;

namespace ColorGarden
{
    public interface IPhotoshootHelper
    {
        string SavePhotoForSharing();
    }
}
