/*
 * Thin wrappers around Resources.Load for paths inside a Resources folder. Each returns null when
 * nothing loads; LoadText returns the text asset's contents, or null.
 */
using System;
using UnityEngine;

public static class ResourceSupplier
{
    public static UnityEngine.Object LoadResource(string path, Type type)
    {
        return Resources.Load(path, type);
    }

    public static string LoadText(string path)
    {
        TextAsset textAsset = Resources.Load<TextAsset>(path);
        return textAsset == null ? null : textAsset.text;
    }

    public static Texture2D LoadTexture2D(string path)
    {
        return Resources.Load<Texture2D>(path);
    }

    public static GameObject LoadGameObject(string path)
    {
        return Resources.Load<GameObject>(path);
    }
}
