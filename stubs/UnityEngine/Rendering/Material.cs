// Stand-in for the Unity engine (UnityEngine): Material, a named set of shader properties (colours, floats, textures); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        [Serializable]
        public class ColorProperty
        {
            public string name;
            public Color value;
        }

        [Serializable]
        public class FloatProperty
        {
            public string name;
            public float value;
        }

        [Serializable]
        public class TextureProperty
        {
            public string name;
            public Texture value;
        }

        // Lists rather than dictionaries so that asset files and Instantiate carry the properties
        // (JSON: "m_Colors":[{"name":"_NewColor","value":{"r":1,"g":0,"b":0,"a":1}}]).
        [SerializeField] private List<ColorProperty> m_Colors = new List<ColorProperty>();
        [SerializeField] private List<FloatProperty> m_Floats = new List<FloatProperty>();
        [SerializeField] private List<TextureProperty> m_Textures = new List<TextureProperty>();

        /// <summary>The renderer whose per-renderer copy this is (see Renderer.material); null for assets.</summary>
        internal Renderer m_InstanceOwner;

        public Material()
        {
        }

        /// <summary>A new material with the same name and a copy of every property of source.</summary>
        public Material(Material source)
        {
            name = source.name;
            foreach (ColorProperty p in source.m_Colors)
            {
                SetColor(p.name, p.value);
            }
            foreach (FloatProperty p in source.m_Floats)
            {
                SetFloat(p.name, p.value);
            }
            foreach (TextureProperty p in source.m_Textures)
            {
                SetTexture(p.name, p.value);
            }
        }

        /// <summary>The main colour, property "_Color".</summary>
        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        /// <summary>The main texture, property "_MainTex".</summary>
        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        /// <summary>The colour property's value; a property never set reads as (0, 0, 0, 0).</summary>
        public Color GetColor(string name)
        {
            ColorProperty p = m_Colors.Find(c => c.name == name);
            return p != null ? p.value : default(Color);
        }

        public void SetColor(string name, Color value)
        {
            ColorProperty p = m_Colors.Find(c => c.name == name);
            if (p == null)
            {
                p = new ColorProperty { name = name };
                m_Colors.Add(p);
            }
            p.value = value;
        }

        /// <summary>The float property's value; a property never set reads as 0.</summary>
        public float GetFloat(string name)
        {
            FloatProperty p = m_Floats.Find(f => f.name == name);
            return p != null ? p.value : 0f;
        }

        public void SetFloat(string name, float value)
        {
            FloatProperty p = m_Floats.Find(f => f.name == name);
            if (p == null)
            {
                p = new FloatProperty { name = name };
                m_Floats.Add(p);
            }
            p.value = value;
        }

        public Texture GetTexture(string name)
        {
            TextureProperty p = m_Textures.Find(t => t.name == name);
            return p != null ? p.value : null;
        }

        public void SetTexture(string name, Texture value)
        {
            TextureProperty p = m_Textures.Find(t => t.name == name);
            if (p == null)
            {
                p = new TextureProperty { name = name };
                m_Textures.Add(p);
            }
            p.value = value;
        }
    }
}
