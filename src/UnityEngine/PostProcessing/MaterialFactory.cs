/*
 * Caches one Material per shader name, creating it on the first request, and destroys them all on
 * Dispose.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material mat;

            if (!m_Materials.TryGetValue(shaderName, out mat))
            {
                var shader = Shader.Find(shaderName);

                // Unknown shader names throw instead of caching a null material.
                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                mat = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, mat);
            }

            return mat;
        }

        public void Dispose()
        {
            var enm = m_Materials.GetEnumerator();

            while (enm.MoveNext())
            {
                var mat = enm.Current.Value;
                GraphicsUtils.Destroy(mat);
            }

            // Clearing lets a later Get build fresh materials rather than return destroyed ones.
            m_Materials.Clear();
        }
    }
}
