// Stand-in for the Unity engine's built-in components (Collider, Rigidbody, Renderer, Animation, AudioSource)
// and assets (Material, AudioClip). There is no physics, rendering or sound: the host sends collisions,
// and what would be drawn or heard is kept in plain fields for the host to read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    /// What OnCollisionEnter receives; the host makes one when it sends a collision.
    public class Collision
    {
        public Collision(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; }
    }

    public class Rigidbody : Component
    {
        public bool detectCollisions = true;
        public bool useGravity = true;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    /// Plays one clip at a time; a clip plays until another is cross-faded in or Stop is called.
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public string clipPlaying { get; private set; }

        public AnimationState this[string clip]
        {
            get
            {
                if (!states.TryGetValue(clip, out AnimationState state))
                    states[clip] = state = new AnimationState();
                return state;
            }
        }

        public void CrossFade(string clip, float fadeLength = 0.3f) { clipPlaying = clip; }
        public bool IsPlaying(string clip) { return clipPlaying == clip; }
        public void Stop() { clipPlaying = null; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    /// A muted source plays nothing; what is played is added to Host.sounds.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            if (isPlaying && !mute)
                Host.sounds.Add(clip.name);
        }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null && !mute)
                Host.sounds.Add(oneShot.name);
        }
    }
}
