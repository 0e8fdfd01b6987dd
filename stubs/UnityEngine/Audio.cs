// Stand-in for UnityEngine.AudioClip and AudioSource: no sound; a clip lasts a second, what plays is logged.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get { return 1f; } }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        double end;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get { return playing && (loop || Engine.realTime < end); } }

        public void Play()
        {
            playing = clip != null;
            end = Engine.realTime + (clip != null ? clip.length : 0);
            Debug.Log("Audio play " + (clip != null ? clip.name : "(no clip)") + (loop ? " (loop)" : ""));
        }
        public void Stop() { playing = false; }
    }
}
