/*
 * Caches one Material per shader name: Get finds the shader and builds the material on the first
 * request, later requests return the cached one, and Dispose destroys every cached material and
 * empties the cache.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                // Unknown shader names throw ArgumentException and nothing is cached.
                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                // The name uses the text after the last '/', e.g. "Hidden/Foo" gives "PostFX -
                // Foo"; without a '/' the whole name is kept.
                material = new Material(shader)
                                    {
                                        name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                                        hideFlags = HideFlags.DontSave
                                    };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            var enumerator = m_Materials.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var mat = enumerator.Current.Value;

                GraphicsUtils.Destroy(mat);
            }
            m_Materials.Clear();
        }

        private Dictionary<string, Material> m_Materials;
    }
}
