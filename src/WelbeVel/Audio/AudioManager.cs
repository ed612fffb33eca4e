using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;
using System;
using WelbeVel.Utility;
using WelbeVel.Serialize;

namespace WelbeVel.Audio {
    /// <summary>
    /// Audio manager.
    /// <para>This script you can Play your audio.  </para>
    /// Also you can use it for pool Audio source,control and set volume.
    /// </summary>
    public class AudioManager : Singleton<AudioManager> {
        /// <summary>
        /// Used only as a name constant; loading goes through the Resources path "WelbeVel/Audio"
        /// in LoadAudioInfo.
        /// </summary>
        public const string FileName = "Audio";
        public const string SavePath = "Assets/Resources/WelbeVel/";
        public AudioMixer MasterMixer;

        private AudioInfo AudioInfo;

        /// <summary>
        /// One lazily created AudioSource per SoundType; GetAudioSources fills it on first use and
        /// replaces destroyed entries.
        /// </summary>
        private Dictionary<SoundType, AudioSource> AudioSources = new Dictionary<SoundType, AudioSource>();

        /// <summary>
        /// Each entry's Name must match both a SoundType name and an exposed mixer parameter,
        /// because SetVolumeInMixer passes the name straight to SetFloat.
        /// </summary>
        public List<AudioVolume> AudioVolumes = new List<AudioVolume>();

        /// <summary>
        /// Master volume is applied through AudioListener.volume, not through the mixer.
        /// </summary>
        private float masterVolumes = 1;

        /// <summary>
        /// Loading ScriptableObject for use SoundIds.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            // Loaded in Awake so that sound IDs can be looked up by other scripts' Start calls.
            AudioInfo = LoadAudioInfo();
        }

        /// <summary>
        /// Check if exist Audio Mixer. Controlling Audio Mixers with script: http://docs.unity3d.com/ScriptReference/Audio.AudioMixerGroup.html
        /// </summary>
        protected void Start() {
            // Without a mixer, saved volumes are never loaded, and master volume stays at its
            // default of 1.
            if (MasterMixer == null) {
                Debug.LogWarning("--------Unable To Load MasterMixer-----------");
                return;
            }
            Load();
        }

        /// <summary>
        /// Loading ScriptableObject for use SoundIds
        /// </summary>
        public static AudioInfo LoadAudioInfo() {
            // Falls back to an empty instance when the asset is missing, so ID lookups return
            // empty lists instead of throwing.
            return Resources.Load("WelbeVel/Audio") as AudioInfo ?? ScriptableObject.CreateInstance<AudioInfo>();
        }

        /// <summary>
        /// Create AudioSource for use playing in 2D. 
        /// Corrently you can`t have 2 types of AudioSource for 2D and 3D. 
        /// This class was made just for 2D. You can do it by your own if you need 3D Sound.
        /// </summary>
        /// <param name="name">AudioMixer group name. From AudioMixer.</param>
        protected virtual AudioSource CreateAudioAudioSource(string name) {
            // Each source gets its own GameObject named after the group, for example
            // "Music_Audio".
            GameObject go = new GameObject(name + "_Audio");
            go.transform.localPosition = Vector3.zero;
            AudioSource source = go.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.bypassEffects = true;
            source.bypassReverbZones = true;
            source.bypassListenerEffects = true;
            // A spatialBlend of 0 makes the source fully 2D, so position has no effect.
            source.spatialBlend = 0.0f;
            // FindMatchingGroups returns an empty array when no group matches the name, and
            // indexing [0] then throws. Without a mixer the source plays unrouted.
            if (MasterMixer != null)
                source.outputAudioMixerGroup = MasterMixer.FindMatchingGroups(name)[0];
            return source;
        }

        /// <summary>
        /// Set Volume for Audio Mixer.
        /// </summary>
        /// <param name="name">group name. From SoundType.cs</param>
        /// <param name="volume">float volume in range 0-1</param>
        protected void SetVolumeInMixer(string name, float volume) {
            // Convert to a better feeling slider, instead of 40000 steps to get near to 0dB you only need 20 steps and have more control over it.
            volume = EaseOut(volume, 0, 1, 1);
            // The eased 0-1 value maps linearly onto -80..0 dB. For example, 0.5 eases to 0.9375,
            // which gives -5 dB.
            if (MasterMixer != null) {
                MasterMixer.SetFloat(name, Mathf.Lerp(-80, 0, volume));
            }
        }

        /// <summary>
        /// Calculation for make acceleration and deceleration of movement. 
        /// </summary>
        protected float EaseOut(float t, float b, float c, float d) {
            // This is a quartic ease-out, -c*((t/d-1)^4 - 1) + b. With b=0, c=1, d=1, input 0
            // gives 0, input 1 gives 1, and values in between are pushed toward 1.
            float change = -c;
            float time = t / d - 1;
            t = time;
            return change * (time * t * t * t - 1) + b;
        }

        /// <summary>
        /// Set AudioMixer Valume.Find AudioMixer from AudioManager.AudioVolumes
        /// </summary>
        /// <param name="soundType">Audio mixer SoundType group name.</param>
        /// <param name="volume">0-1</param>
        protected void SetVolume(string name, float volume) {
            // Clamped before storing, so saved volumes always lie in 0-1.
            volume = Mathf.Clamp01(volume);
            AudioVolume av = AudioVolumes.Find(v => { return v.Name == name; });
            // Names that are not in AudioVolumes are ignored silently, and the mixer is left
            // untouched.
            if (av == null) return;
            av.Volume = volume;
            SetVolumeInMixer(av.Name, av.Volume);
        }

        /// <summary>
        /// Sets the master volume.
        /// </summary>
        protected void SetMasterVolume(float volume) {
            // No clamping is applied here; the caller supplies the range.
            masterVolumes = volume;
            AudioListener.volume = volume;
        }

        /// <summary>
        /// Get AudioMixerGroup for AudioManager.AudioVolume name 
        /// </summary>
        /// <param name="soundType">SoundType type.</param>
        /// <returns>AudioMixerGroup.</returns>
        public AudioMixerGroup GetAudioMixerGroup(SoundType soundType) {
            // Throws when the mixer has no group named after the SoundType.
            if (MasterMixer != null) { return MasterMixer.FindMatchingGroups(soundType.ToString())[0]; }
            return null;
        }

        /// <summary>
        /// Get master Volume. From MasterMixer
        /// </summary>
        public float GetMasterVolume() {

            return masterVolumes;
        }

        /// <summary>
        ///  Get volume by SoundType group name.
        /// </summary>
        /// <returns>The volume.</returns>
        /// <param name="soundType">Sound type.</param>
        public float GetVolume(SoundType soundType) {
            AudioVolume av = AudioVolumes.Find(a => { return a.Name == soundType.ToString(); });
            // An unknown type reports full volume, matching the default of AudioVolume.Volume.
            if (av == null) return 1;
            return av.Volume;
        }

        /// <summary>
        ///  Set volume for AudioManager.AudioVolumes.
        /// </summary>
        /// <param name="name">SoundType.</param>
        /// <param name="volume">volume in range 0-1.</param>
        public void SetVolume(SoundType soundType, float volume) {
            SetVolume(soundType.ToString(), volume);
        }

        /// <summary>
        /// Play Music for the specific Music ID. If the ID has more then one AudioSettings it will play a random music.
        /// </summary>
        /// <param name="id">Music ID. Check AudioManager.SoundType list. </param>
        /// <param name="volume">Volume from 0-1.</param>
        public void PlayMusic(string id, float volume) {
            List<SoundIdSettings> audioSettings = GetAudioSettings(id, SoundType.Music);
            if (audioSettings.Count == 0) { return; }
            // The int overload of Random.Range excludes its maximum, so the index stays within
            // 0..Count-1.
            int index = UnityEngine.Random.Range(0, audioSettings.Count);
            PlayMusic(audioSettings[index].AudioClip, volume);
        }

        /// <summary>
        /// Play Music for the specific Music ID. If the ID has more then one AudioSettings it will play a random music.
        /// </summary>
        /// <param name="id">Music ID. Check AudioManager.SoundType list. </param>
        public void PlayMusic(string id) {
            List<SoundIdSettings> audioSettings = GetAudioSettings(id, SoundType.Music);
            if (audioSettings.Count == 0) { return; }

            int index = UnityEngine.Random.Range(0, audioSettings.Count);
            PlayMusic(audioSettings[index]);
        }

        /// <summary>
        /// Plays the music.
        /// </summary>
        /// <param name="audioSettings">Audio settings.</param>
        public void PlayMusic(SoundIdSettings audioSettings) {
            PlayMusic(audioSettings.AudioClip, audioSettings.volume);
        }

        /// <summary>
        /// Play Music without  SoundIdSettings.
        /// </summary>
        public void PlayMusic(AudioClip clip, float volume = 1) {
            AudioSource src = GetAudioSources(SoundType.Music);
            // Requesting the clip that is already assigned does not restart it, even if it was
            // stopped; the volume is also left unchanged.
            if (src.clip == clip) return;
            src.volume = volume;
            src.clip = clip;
            src.loop = true;
            src.Play();
        }

        /// <summary>
        /// Stops the music.
        /// </summary>
        public void StopMusic() {
            AudioSource src = GetAudioSources(SoundType.Music);
            src.Stop();
        }

        /// <summary>
        /// Stops all sounds.
        /// </summary>
        /// <param name="ignoreMusic">If set to <c>true</c> ignore Music SourceAudio.</param>
        public void StopAllSounds(bool ignoreMusic = false) {
            // This stops every AudioSource in the scene, not only those the manager owns.
            AudioSource[] srcs = UnityEngine.Object.FindObjectsOfType<AudioSource>();
            AudioSource srcMusic = GetAudioSources(SoundType.Music);
            foreach (var src in srcs) {
                if (src == srcMusic && ignoreMusic) continue;
                src.Stop();
            }
        }

        /// <summary>
        /// Play a random audio clip from a list.
        /// </summary>
        public void PlayRandomOneShot(AudioClip[] audioClip, float volume = 1, SoundType soundType = SoundType.FX) {
            // Throws on an empty array; the index is within range otherwise.
            int index = UnityEngine.Random.Range(0, audioClip.Length);
            PlayOneShot(audioClip[index], volume, soundType);
        }

        /// <summary>
        /// Play sound effect for the specific Sound ID. If the ID has more then one AudioSettings it will play a random one.
        /// </summary>
        /// <param name="id">Sound ID. Check AudioManager.SoundType list. </param>
        public void PlayOneShot(string id, SoundType soundType = SoundType.FX) {
            List<SoundIdSettings> audioSettings = GetAudioSettings(id, soundType);
            if (audioSettings.Count == 0) { return; }
            int index = UnityEngine.Random.Range(0, audioSettings.Count);
            PlayOneShot(audioSettings[index], soundType);
        }

        /// <summary>
        /// Play One Short
        /// </summary>
        /// <param name="audioSettings"> AudioSettings.</param>
        public void PlayOneShot(SoundIdSettings audioSettings, SoundType soundType = SoundType.FX) {
            // AudioSources is initialised at declaration, so in practice only a null settings
            // argument returns early.
            if (audioSettings == null || AudioSources == null) { return; }
            AudioSource source = GetAudioSources(soundType);
            source.PlayOneShot(audioSettings.AudioClip, audioSettings.volume);
        }

        /// <summary>
        /// Play One Short
        /// </summary>
        /// <param name="audioSettings"> AudioSettings.</param>
        public void PlayOneShot(SoundClipSettings soundClipSettings, SoundType soundType) {
            if (soundClipSettings == null || AudioSources == null) { return; }
            AudioSource source = GetAudioSources(soundType);
            source.PlayOneShot(soundClipSettings.AudioClip, soundClipSettings.volume);
        }

        /// <summary>
        /// Play One Shot
        /// </summary>
        /// <param name="name">Audio clip.</param>
        /// <param name="volume">Volume.</param>
        /// <param name="name">SourceAudio.</param>
        public void PlayOneShot(AudioClip audioClip, float volume = 1, SoundType soundType = SoundType.FX, float pitch = 1) {
            if (audioClip == null || AudioSources == null) { return; }
            AudioSource source = GetAudioSources(soundType);
            if (source != null) {
                // The pitch stays on the shared source and affects later one-shots of the same
                // type.
                source.pitch = pitch;
                source.PlayOneShot(audioClip, volume);
            }
        }

        /// <summary>
        /// Audio the settings.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="soundType">Sound type.</param>
        /// <returns>SoundIdSettings</returns>
        public List<SoundIdSettings> GetAudioSettings(string id, SoundType soundType = SoundType.FX) {
            return AudioInfo.GetAudioSettings(id, soundType);
        }

        /// <summary>
        /// Gets the name of the audio source by.
        /// </summary>
        /// <returns>The audio source name.</returns>
        /// <param name="name">Name.</param>
        public AudioSource GetAudioSources(SoundType soundType) {
            AudioSource src = null;
            // Unity's overloaded == treats destroyed sources as null, so those are recreated here.
            if (AudioSources.ContainsKey(soundType)) {
                src = AudioSources[soundType];
                if (src == null) {
                    src = CreateAudioAudioSource(soundType.ToString());
                    AudioSources[soundType] = src;
                }
                return src;
            } else {
                src = CreateAudioAudioSource(soundType.ToString());
                AudioSources.Add(soundType, src);
                return src;
            }
        }

        /// <summary>
        /// Destroy all game objects from AudioManager.AudioVolumes
        /// </summary>
        protected virtual void OnDestroy() {
            // Destroys the per-type source objects, which are not parented under the manager.
            if (AudioSources == null) return;
            foreach (KeyValuePair<SoundType, AudioSource> kv in AudioSources) {
                if (kv.Value != null)
                    Destroy(kv.Value.gameObject);
            }
        }




        /// <summary>
        /// Save  AudioManager.AudioVolumes
        /// </summary>
        public virtual void Save() {
            // The list is only written when it is non-empty, so any earlier saved list stays
            // otherwise.
            PlayerPrefs.SetFloat("MasterVolumes", masterVolumes);
            if (AudioVolumes.Count != 0)
                PlayerPrefs.SetString("AudioVolumes", SerializeToString.XmlSerializeToString(AudioVolumes));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Load  AudioManager.AudioVolumes
        /// </summary>
        public virtual void Load() {
            masterVolumes = PlayerPrefs.GetFloat("MasterVolumes", 1);
            SetMasterVolume(masterVolumes);
            // Missing or unreadable saved data falls back to one entry per SoundType at volume 1.
            AudioVolumes = SerializeToString.XmlDeserializeFromString<List<AudioVolume>>(PlayerPrefs.GetString("AudioVolumes", string.Empty)) ?? CreateDefaultAudioVolumes();
            //If AudioVolumes is empty
            if (AudioVolumes.Count == 0) { AudioVolumes = CreateDefaultAudioVolumes();}
            
                // Pushes each stored volume to the mixer, because mixer parameters do not persist
                // between sessions.
                foreach (AudioVolume av in AudioVolumes) {// Post the current prefs
                    SetVolumeInMixer(av.Name, av.Volume); 
                }
        }

        protected virtual List<AudioVolume> CreateDefaultAudioVolumes() {
            List<AudioVolume> list = new List<AudioVolume>();
            // Entry names come from the enum names, which keeps them in line with the lookups done
            // through ToString.
            var names = Enum.GetNames(typeof(SoundType));
            for (int i = 0; i < names.Length; i++) {
                AudioVolume volume = new AudioVolume();
                volume.Name = names[i];
                list.Add(volume);
            }
            return list;
        }

        /// <summary>
        /// Helper for save audio Volumes.Controlling Sound Mixer with script: http://docs.unity3d.com/ScriptReference/Audio.AudioMixerGroup.html
        /// </summary>
        [Serializable]
        public class AudioVolume {
            public string Name;
            public float Volume = 1;
        }
    }
}
