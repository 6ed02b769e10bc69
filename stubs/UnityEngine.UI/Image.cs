// Stand-in for UnityEngine.UI.Image (Unity UI): a sprite shown in the UI.
namespace UnityEngine.UI {
    public class Image : Graphic {
        public Sprite sprite { get; set; }

        public void SetNativeSize() {
            if (sprite != null && rectTransform != null) {
                rectTransform.sizeDelta = sprite.rect.size;
            }
        }
    }
}
