/*
 * Pairs a scene name with the sound settings listed for it.
 */
namespace WelbeVel.Audio {
    public class SceneAudio {
        public string SceneName;
        public SoundIdSettings[] AudioSettings;
    }
}
