/*
 * Caches the sprites loaded from one bundle file, keyed by name. The dictionary starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

class IconBundle
{
    public IconBundle()
    {
        dic_sprite = new Dictionary<string, Sprite>();
    }

    public string bundlefile { get; set; }

    /// <summary>
    /// 图片
    /// </summary>
    public Dictionary<string, Sprite> dic_sprite { get; set; }
}
