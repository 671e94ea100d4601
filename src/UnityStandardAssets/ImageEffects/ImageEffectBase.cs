/*
 * Base for camera image effects. It turns itself off in Start when the platform or its shader
 * cannot run. It builds a hidden material from the shader on first access and destroys it when
 * disabled, and the next access then builds a new one.
 */
using UnityEngine;
namespace UnityStandardAssets.ImageEffects
{
    [RequireComponent(typeof(Camera))]
    [AddComponentMenu("")]
    public class ImageEffectBase : MonoBehaviour
    {

        #region Variables

        public Shader shader;
        private Material m_Material;

        #endregion

        #region Properties

        protected Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(shader);
                    // HideAndDontSave keeps the runtime material out of the hierarchy and out of
                    // saved scenes.
                    m_Material.hideFlags = HideFlags.HideAndDontSave;
                }
                return m_Material;
            }
        }
        #endregion

        protected virtual void Start()
        {
            // Disable if we don't support image effects
            if (!SystemInfo.supportsImageEffects)
            {
                enabled = false;
                return;
            }
            // Disable the image effect if the shader can't
            // run on the users graphics card
            if (!shader || !shader.isSupported)
                enabled = false;
        }

        protected virtual void OnDisable()
        {
            if (m_Material)
            {
                DestroyImmediate(m_Material);
            }
        }

    }
}
