/*
 * Reads and writes image files as textures and sprites; LoadNewSprite builds on ReadTexture, and
 * both return null when the file does not exist.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class LoadTexture : MonoBehaviour
{

    public Texture2D ReadTexture(string filePath)
    {
        Texture2D texture = null;
        if (File.Exists(filePath))
        {
            var fileData = File.ReadAllBytes(filePath);
            // The 2 x 2 size is a placeholder; LoadImage resizes the texture to the image's own
            // size.
            texture = new Texture2D(2, 2);
            texture.LoadImage(fileData);
        }
        return texture;
    }

    public void WriteTexture(Texture2D texture, string fileName)
    {
        File.WriteAllBytes(fileName, texture.EncodeToJPG());
    }

    public Sprite LoadNewSprite(string filePath)
    {
        float PixelsPerUnit = 100.0f;
        Sprite NewSprite;
        Texture2D SpriteTexture = ReadTexture(filePath);
        if (SpriteTexture != null)
        {
            // Covers the whole texture, pivot at bottom-left, 100 pixels per world unit.
            NewSprite = Sprite.Create(SpriteTexture, new Rect(0, 0, SpriteTexture.width, SpriteTexture.height), Vector2.zero, PixelsPerUnit);
         }
        else
        {
            NewSprite = null;
        }
        return NewSprite;
    }

}
