using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Image helpers for the player's photo.
/// </summary>
public static class ImageUtils
{
    /// <summary>
    /// Shows the photo file in the image; without a file the image keeps what it shows.
    /// </summary>
    public static void LoadProfilePhoto(Image image, string fileName)
    {
        if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
        {
            return;
        }
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(fileName));
        ReplaceSprite(image, texture, texture.width, texture.height);
    }

    /// <summary>
    /// Shows the texture in the image, cut to the shape of a boxWidth x boxHeight box around its centre.
    /// </summary>
    public static void ReplaceSprite(Image image, Texture2D texture, float boxWidth, float boxHeight)
    {
        float scale = Mathf.Min(texture.width / boxWidth, texture.height / boxHeight);
        float width = boxWidth * scale;
        float height = boxHeight * scale;
        image.sprite = Sprite.Create(texture, new Rect((texture.width - width) / 2, (texture.height - height) / 2, width, height), new Vector2(0.5f, 0.5f));
    }
}
