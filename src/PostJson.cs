/*
 * Holds a shared static map from string keys to JSON strings. InitPostJson does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class PostJson
{
    public static Dictionary<string, string> dic_json = new Dictionary<string, string>();

    public PostJson()
    {
        
    }

    public static void InitPostJson()
    {
    }
}
