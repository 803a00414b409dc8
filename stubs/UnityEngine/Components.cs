// Stand-in for the Unity engine: cameras, lights, sound, animation, rendering values, particles and
// the navigation agent. Nothing is drawn or heard; started sounds are listed for the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;

        /// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main => Engine.components.OfType<Camera>().FirstOrDefault(c => c.Alive && c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera");

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float t = (float)Math.Tan(fieldOfView * Math.PI / 360);
            var local = new Vector3((pos.x / Screen.width * 2 - 1) * t * Screen.width / Screen.height, (pos.y / Screen.height * 2 - 1) * t, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1;
    }

    public class AudioClip : Object { }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    /// <summary>A clip counts as playing for one second of game time, or until stopped when it loops.</summary>
    public class AudioSource : Behaviour
    {
        bool playing;
        float startTime;
        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        /// <summary>
        /// This stub counts any clip as playing for one second, whatever its length, unlike Unity,
        /// which uses the clip's length.
        /// </summary>
        public bool isPlaying => playing && (loop || Time.time - startTime < 1);

        public void Play()
        {
            playing = true;
            startTime = Time.time;
            Engine.Sound(clip);
        }

        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip clip) => Engine.Sound(clip);
        public void PlayOneShot(AudioClip clip, float volumeScale) => Engine.Sound(clip);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Engine.Sound(clip);
    }

    public struct AnimatorStateInfo
    {
        /// <summary>Clip lengths (one second each) played since the last trigger.</summary>
        public float normalizedTime { get; internal set; }
    }

    /// <summary>Keeps its parameters as set; the state clock restarts at each trigger and runs at speed.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        float stateTime;
        public float speed { get; set; } = 1;
        public bool applyRootMotion { get; set; }
        /// <summary>
        /// This stub always gives zero, so root motion moves nothing, unlike Unity.
        /// </summary>
        public Vector3 deltaPosition => Vector3.zero;

        internal void Advance() => stateTime += Time.deltaTime * speed;

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            stateTime = 0;
        }

        public void ResetTrigger(string name) => parameters.Remove(name);
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;

        /// <summary>Moves toward the value over about dampTime seconds.</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(name);
            parameters[name] = dampTime <= 0 ? value : current + (value - current) * Math.Min(1, deltaTime / dampTime);
        }

        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = stateTime };
    }

    public class Shader : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }
    public class Mesh : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Texture mainTexture { get; set; }
        public Shader shader { get; set; }
        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) && v is float f ? f : 0;
        public void SetColor(string name, Color value) => values[name] = value;
        public void SetTexture(string name, Texture value) => values[name] = value;
        public void SetTextureOffset(string name, Vector2 value) => values[name + "_Offset"] = value;
    }

    public class Renderer : Component
    {
        Material instance;
        public Material material { get => instance ?? (instance = new Material()); set => instance = value; }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    namespace AI
    {
        /// <summary>Walks straight at its speed toward the destination; a velocity set to zero holds it that frame.</summary>
        public class NavMeshAgent : Behaviour
        {
            bool hasPath, held;
            Vector3 goal, moved;
            public float speed { get; set; } = 3.5f;
            public bool isStopped { get; set; }
            public bool updateRotation { get; set; } = true;

            public Vector3 velocity
            {
                get => moved;
                set
                {
                    moved = value;
                    held = value == Vector3.zero;
                }
            }

            public Vector3 destination { get => hasPath ? goal : transform.position; set => SetDestination(value); }

            public bool SetDestination(Vector3 target)
            {
                goal = target;
                hasPath = true;
                return true;
            }

            public float remainingDistance => hasPath ? Vector3.Distance(transform.position, goal) : 0;
            public void ResetPath() => hasPath = false;

            internal void Move()
            {
                if (held || !hasPath || isStopped || Time.deltaTime <= 0)
                {
                    held = false;
                    return;
                }
                // This stub walks straight at the goal through anything in the way, unlike Unity,
                // which follows a NavMesh path.
                Vector3 way = goal - transform.position;
                Vector3 step = way.magnitude <= speed * Time.deltaTime ? way : way.normalized * speed * Time.deltaTime;
                moved = step / Time.deltaTime;
                transform.position += step;
                if (updateRotation && new Vector3(step.x, 0, step.z).magnitude > 1e-4f)
                    transform.rotation = Quaternion.LookRotation(new Vector3(step.x, 0, step.z));
            }
        }
    }
}
