// Stand-in for UnityEngine.Renderer and its kinds (Unity engine): render settings kept as state, nothing drawn.
namespace UnityEngine {
    public class Renderer : Component {
        public bool enabled = true;
        public Material sharedMaterial;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class TrailRenderer : Renderer {
    }

    public sealed class ParticleSystemRenderer : Renderer {
    }
}
