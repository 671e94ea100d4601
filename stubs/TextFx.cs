// Stand-in for TextFx (TextFx.TextFxUGUI): a UI Text whose animations draw nothing here.
using UnityEngine.UI;

namespace TextFx
{
    public class TextFxAnimationManager
    {
        public void PlayAnimation(int animationIndex) { }
    }

    public class TextFxUGUI : Text
    {
        public TextFxAnimationManager AnimationManager { get; } = new TextFxAnimationManager();

        public void SetText(string newText) { text = newText; }
    }
}
