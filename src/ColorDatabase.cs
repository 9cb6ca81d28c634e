/*
 * Maps integer color ids to Unity colors and builds a solid-color texture for each id. It also
 * keeps a table of color-id arrays keyed by string item id. A single lazily created instance fills
 * the color table first, then the item table, then the textures, so every color id gets a texture.
 * The default item color is then read from id 316. Lookups return null, -1 or white when an id is
 * missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorDatabase
{
    /// <summary>
    /// Static, but assigned only in the constructor, so DefaultItemColor returns the default Color
    /// until Instance has been read once.
    /// </summary>
    private static UnityEngine.Color defaultItemColor;
    private static ColorDatabase instance;
    private Dictionary<int, Color> colors;
    private Dictionary<string, int[]> itemColors;
    private Dictionary<int, Texture2D> colorTextures;

    private ColorDatabase()
    {
        colors = new Dictionary<int, Color>();
        itemColors = new Dictionary<string, int[]>();
        colorTextures = new Dictionary<int, Texture2D>();
        AddColors();
        AddItemColors();
        // Must run after AddColors because it walks the colors table; 9 colors give 9 textures of
        // 150×150 = 22,500 pixels each.
        FillInTextures(150, 150);
        // Id 316 must be added by AddColors, or this indexer throws and construction fails.
        defaultItemColor = colors[316];
    }

    public static UnityEngine.Color DefaultItemColor
    {
        get { return defaultItemColor; }
    }

    public static ColorDatabase Instance
    {
        get
        {
            // The first access builds the whole database, textures included; later calls return
            // that same object.
            if (instance == null)
            {
                instance = new ColorDatabase();
            }
            return instance;
        }
    }

    public int[] GetAllItemColors()
    {
        // Returns the color ids, not the colors, in dictionary enumeration order.
        return new List<int>(colors.Keys).ToArray();
    }

    private void FillInTextures(int width, int height)
    {
        foreach (var item in colors)
        {
            var texture = new Texture2D(width, height);
            Color[] fillColorArray = new Color[width * height];
            for (int i = 0; i < fillColorArray.Length; ++i)
            {
                fillColorArray[i] = item.Value;
            }
            texture.SetPixels(fillColorArray);
            // Apply pushes the SetPixels data to the GPU so the texture shows the fill.
            texture.Apply();

            colorTextures[item.Key] = texture;
        }
    }

    public int[] GetColorsForId(string id)
    {
        if (itemColors.ContainsKey(id))
        {
            return itemColors[id];
        }
        return null;
    }

    public Texture2D GetTextureFromId(int id)
    {
        if (colorTextures.ContainsKey(id))
        {
            return colorTextures[id];
        }
        return null;
    }

    public int GetIdFromColor(Color c)
    {
        // Linear scan that returns the first id whose color matches, or -1 if none matches.
        foreach (var item in colors)
        {
            if (item.Value == c)
            {
                return item.Key;
            }
        }
        return -1;
    }

    public Color GetColorFromId(int id)
    {
        if (colors.ContainsKey(id))
        {
            return colors[id];
        }
        // Unknown ids fall back to white instead of throwing.
        return Color.white;
    }

    public void AddItemColors()
    {
    }

    public void AddColors()
    {
        colors[1] = new Color(0.95686275f, 0.95686275f, 0.95686275f, 1f);
        colors[5] = new Color(0.6901961f, 0.627451f, 0.43529412f, 1f);
        colors[21] = new Color(0.7058824f, 0f, 0f, 1f);
        colors[23] = new Color(0.11764706f, 0.3529412f, 0.65882355f, 1f);
        colors[24] = new Color(0.98039216f, 0.78431374f, 0.039215688f, 1f);
        colors[26] = new Color(0f, 0f, 0f, 1f);
        colors[28] = new Color(0f, 0.52156866f, 0.16862746f, 1f);
        colors[38] = new Color(0.5686275f, 0.3137255f, 0.10980392f, 1f);
        colors[316] = new Color(0.24313726f, 0.23529412f, 0.22352941f, 1f);
    }
}
