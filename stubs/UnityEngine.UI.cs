// Stand-in for the Unity engine's UI: navigation links and just enough of a row's look.
namespace UnityEngine.UI
{
    public struct Navigation
    {
        public enum Mode
        {
            Automatic,
            Explicit
        }

        public Mode mode;
        public Selectable selectOnUp;
        public Selectable selectOnDown;
    }

    public class AnimationTriggers
    {
        public string normalTrigger, highlightedTrigger, pressedTrigger, selectedTrigger, disabledTrigger;
    }

    public struct ColorBlock
    {
        public float colorMultiplier;
    }

    public struct SpriteState
    {
        public Object highlightedSprite;
    }

    public class Selectable : MonoBehaviour
    {
        public enum Transition
        {
            ColorTint,
            Animation
        }

        /// <summary>
        /// These are plain fields here, so they can be set in place; in Unity, navigation, colors
        /// and spriteState are properties that return struct copies.
        /// </summary>
        public Navigation navigation;
        public bool interactable = true;
        public AnimationTriggers animationTriggers = new AnimationTriggers();
        public Transition transition;
        public ColorBlock colors;
        public SpriteState spriteState;
    }

    public class Button : Selectable
    {
    }
}
