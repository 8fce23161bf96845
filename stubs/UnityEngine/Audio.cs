// Stand-in for the Unity engine's AudioSource, AudioListener and AudioSettings: they keep their values; a played clip counts as playing for its length; no sound is output.
using System;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum AudioVelocityUpdateMode { Auto = 0, Fixed = 1, Dynamic = 2 }
    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public sealed partial class AudioSource : Behaviour
    {
        float m_startTime = float.NaN;
        bool m_paused;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool bypassEffects { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public float time
        {
            get { return float.IsNaN(m_startTime) ? 0f : (Time.unscaledTime - m_startTime) * Math.Abs(pitch); }
            set { m_startTime = Time.unscaledTime - value; }
        }
        public int timeSamples { get { return clip != null ? (int)(time * clip.frequency) : 0; } set { if (clip != null) time = value / (float)clip.frequency; } }
        public bool isPlaying
        {
            get
            {
                if (float.IsNaN(m_startTime) || m_paused) return false;
                if (loop) return true;
                return clip != null && time < clip.length;
            }
        }
        public bool isVirtual { get { return false; } }
        public void Play() { m_startTime = Time.unscaledTime; m_paused = false; }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { m_startTime = Time.unscaledTime + delay; m_paused = false; }
        public void PlayScheduled(double time) { Play(); }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_startTime = float.NaN; m_paused = false; }
        public void Pause() { m_paused = true; }
        public void UnPause() { m_paused = false; }
        public void SetScheduledEndTime(double time) { }
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
        public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
        internal override void OnActiveChanged() { if (isActiveAndEnabled && playOnAwake && clip != null && float.IsNaN(m_startTime)) Play(); }
    }

    public sealed partial class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
    }

    public enum AudioSpeakerMode { Mono = 1, Stereo = 2, Quad = 3, Surround = 4, Mode5point1 = 5, Mode7point1 = 6, Prologic = 7 }
    public partial struct AudioConfiguration { public AudioSpeakerMode speakerMode; public int dspBufferSize; public int sampleRate; public int numRealVoices; public int numVirtualVoices; }
    public sealed partial class AudioSettings
    {
        static AudioConfiguration s_config = new AudioConfiguration { speakerMode = AudioSpeakerMode.Stereo, dspBufferSize = 1024, sampleRate = 48000, numRealVoices = 32, numVirtualVoices = 512 };
        public static double dspTime { get { return Time.realtimeSinceStartupAsDouble; } }
        public static int outputSampleRate { get { return s_config.sampleRate; } set { s_config.sampleRate = value; } }
        public static AudioSpeakerMode speakerMode { get { return s_config.speakerMode; } set { s_config.speakerMode = value; } }
        public static AudioSpeakerMode driverCapabilities { get { return AudioSpeakerMode.Stereo; } }
        public static AudioConfiguration GetConfiguration() { return s_config; }
        public static bool Reset(AudioConfiguration config) { s_config = config; return true; }
        public delegate void AudioConfigurationChangeHandler(bool deviceWasChanged);
        public static event AudioConfigurationChangeHandler OnAudioConfigurationChanged;
        internal static void RaiseChanged(bool changed) { OnAudioConfigurationChanged?.Invoke(changed); }
    }
}
