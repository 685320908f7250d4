// Stand-in for Unity's Renderer, SpriteRenderer, MeshRenderer and MaterialPropertyBlock (held values only, nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";

        private readonly MaterialPropertyBlock m_Block = new MaterialPropertyBlock();

        // Fills the given block with this renderer's values, as Unity does (its old values are dropped).
        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            m_Block.CopyTo(properties);
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.CopyTo(m_Block);
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Vector2 size;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MaterialPropertyBlock
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        internal void CopyTo(MaterialPropertyBlock other)
        {
            other.m_Floats.Clear();
            foreach (var pair in m_Floats)
            {
                other.m_Floats[pair.Key] = pair.Value;
            }
        }
    }
}
