/*
 * Holds one clip setting for each pointer event of a button, and the SoundType they play through.
 */
using UnityEngine;
namespace WelbeVel.Audio {
    public class ButtonSound : ScriptableObject {
        public SoundClipSettings OnClick;
        public SoundClipSettings OnUp;
        public SoundClipSettings OnDown;
        public SoundClipSettings OnEnter;
        public SoundClipSettings OnExit;
        public SoundType SoundType = SoundType.UI;
    }
}
