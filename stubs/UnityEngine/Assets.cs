// Stand-in for UnityEngine's asset types (Unity engine): Sprite, Texture2D, Material, Font, AudioClip, TextAsset, PhysicsMaterial2D.
namespace UnityEngine {
    public sealed class Texture2D : Object {
    }

    public sealed class Sprite : Object {
        /// <summary>
        /// Every sprite reports a fixed 100 by 100 rect; Unity gives each sprite's own area in its
        /// texture.
        /// </summary>
        public Rect rect { get { return new Rect(0, 0, 100, 100); } }
    }

    public sealed class Material : Object {
        internal Material() {
        }
    }

    public sealed class Font : Object {
    }

    public sealed class AudioClip : Object {
    }

    public class TextAsset : Object {
        readonly string m_text;

        public TextAsset(string text) { m_text = text; }

        public string text { get { return m_text; } }
    }

    public sealed class PhysicsMaterial2D : Object {
        public float friction = 0.4f;

        public PhysicsMaterial2D(string name) { this.name = name; }
    }
}
