/*
 * Copies a lightmap index and scale-offset, serialized per renderer, onto each listed renderer in
 * Awake. A null or empty array leaves every renderer untouched.
 */
using UnityEngine;

public class SceneAssetBundleLightmaps : MonoBehaviour
{
    [SerializeField]
    private RendererInfo[] m_RendererInfo;

    private void Awake()
    {
        if (m_RendererInfo == null || m_RendererInfo.Length == 0)
        {
            return;
        }

        ApplyRendererInfo(m_RendererInfo);
    }

    static void ApplyRendererInfo(RendererInfo[] infos)
    {
        for (int i = 0; i < infos.Length; ++i)
        {
            var info = infos[i];
            info.renderer.lightmapIndex = info.lightmapIndex;
            info.renderer.lightmapScaleOffset = info.lightmapOffsetScale;
        }
    }

    /// <summary>
    /// One serialized entry: a renderer and the two lightmap values written to it.
    /// </summary>
    [System.Serializable]
    struct RendererInfo
    {
        public Renderer renderer;
        public int lightmapIndex;
        public Vector4 lightmapOffsetScale;
    }
}
