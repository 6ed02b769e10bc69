// Stand-in for UnityEngine.UI.Text (Unity UI): a text label's content and font.
namespace UnityEngine.UI {
    public class Text : Graphic {
        string m_Text = "";

        public virtual string text {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font { get; set; }
    }
}
