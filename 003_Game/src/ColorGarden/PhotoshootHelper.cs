/*
 * Copies the full screen into an RGBA32 texture, encodes it as PNG and writes it under
 * persistentDataPath with a fixed file name. Each call overwrites the previous photo. The texture
 * is destroyed after saving, since Unity objects are not freed by garbage collection alone, and
 * the method returns the file path.
 */
using System.IO;
using UnityEngine;

namespace ColorGarden
{
    public class PhotoshootHelper : MonoBehaviour, IPhotoshootHelper
    {
        private const string PhotoFileName = "SharedTile.png";

        public string SavePhotoForSharing()
        {
            var photo = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false, false);
            photo.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            photo.Apply();

            var path = Path.Combine(Application.persistentDataPath, PhotoFileName);
            File.WriteAllBytes(path, photo.EncodeToPNG());
            Destroy(photo);
            return path;
        }
    }
}
