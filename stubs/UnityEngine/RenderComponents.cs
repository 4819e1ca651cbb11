// Stand-in for the Unity engine (UnityEngine): renderer components (Renderer, SpriteRenderer, MeshRenderer, TrailRenderer), state only.
using System;

namespace UnityEngine
{
    /// <summary>Base of the drawing components: enabled flag and material.</summary>
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        private Material m_Material;
        [NonSerialized] private bool m_OwnMaterial;

        /// <summary>The shared material; not copied on access.</summary>
        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; m_OwnMaterial = false; }
        }

        /// <summary>This renderer's own material: the shared one is copied on first access, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!m_OwnMaterial)
                {
                    Material source = m_Material;
                    m_Material = source != null ? new Material(source) { name = source.name + " (Instance)" }
                                                : new Material(Shader.Find("Standard")) { name = "Default-Material (Instance)" };
                    m_OwnMaterial = true;
                }
                return m_Material;
            }
            set { m_Material = value; m_OwnMaterial = true; }
        }
    }

    /// <summary>Draws a sprite: sprite and tint colour.</summary>
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>Draws a mesh; state only.</summary>
    public class MeshRenderer : Renderer
    {
    }

    /// <summary>Draws a trail behind a moving object; state only.</summary>
    public class TrailRenderer : Renderer
    {
    }
}
