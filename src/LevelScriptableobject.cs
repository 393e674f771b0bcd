/*
 * An asset type that holds an ordered array of addressable prefab references; it is created from
 * the ChapterScriptable menu entry.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

[CreateAssetMenu(fileName = "ChapterScriptable", menuName = "ScriptableObjects/ChapterScriptable", order = 1)]
public class LevelScriptableobject : ScriptableObject
{
    public AssetReferenceGameObject[] Levels;
}
