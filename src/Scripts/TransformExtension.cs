using UnityEngine;

public static class TransformExtension
{
    /// <summary>
    /// UI 节点的 RectTransform
    /// </summary>
    public static RectTransform rectTransform(this Transform trans)
    {
        return trans as RectTransform;
    }
}
