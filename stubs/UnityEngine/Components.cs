// Stand-in for Unity's assets and built-in components (materials, renderers, meshes, camera,
// animation, animator, audio, physics): not Unity, nothing is drawn or played; each keeps the
// state the game's scripts read back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text = string.Empty;
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        /// <summary>Every shader name is known here, since nothing is drawn.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
        }
        public float GetFloat(string property) { return floats.TryGetValue(property, out float v) ? v : 0f; }
        public void SetFloat(string property, float value) { floats[property] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        Material own;
        Material[] mats;
        /// <summary>A copy of its own on first use, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (own == null) own = sharedMaterial == null ? new Material(Shader.Find("Standard")) : new Material(sharedMaterial);
                return own;
            }
            set { own = sharedMaterial = value; }
        }
        public Material[] materials { get { return mats ?? new[] { material }; } set { mats = value; } }
    }

    public class SpriteRenderer : Renderer { }
    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones = new Transform[0];
        public Mesh sharedMesh;
    }

    public class Mesh : Object
    {
        public int subMeshCount = 1;
        /// <summary>
        /// Only subMeshCount changes and no geometry is combined, unlike Unity, which builds the
        /// merged mesh.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            subMeshCount = mergeSubMeshes ? 1 : combine.Length;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                // The tagged object's Camera is returned even if it is disabled, unlike Unity,
                // which gives only an enabled camera.
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public static class LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>
        /// Only Unity's built-in layer names are known, so a project-defined layer gives -1 here,
        /// where Unity gives its index.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(builtIn, layerName);
        }
    }

    public enum WrapMode { Once = 1, Loop = 2 }
    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    [Serializable]
    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public WrapMode wrapMode = WrapMode.Once;
        internal float startTime = -1f;
        public float time
        {
            get { return startTime < 0 ? 0f : (Time.time - startTime) * speed; }
            set { startTime = Time.time - value / (speed == 0 ? 1 : speed); }
        }
    }

    /// <summary>Legacy animation: clips by name; a clip plays for its length at its speed unless it loops.</summary>
    public class Animation : Behaviour
    {
        public List<AnimationState> states = new List<AnimationState>();
        public bool playAutomatically = true;
        public AnimationCullingType cullingType;
        AnimationState playing;

        public void AddClip(AnimationClip clip, string newName)
        {
            states.Add(new AnimationState { name = newName, clip = clip });
        }
        public AnimationState this[string stateName] { get { return states.FirstOrDefault(s => s.name == stateName); } }

        public bool Play(string stateName)
        {
            AnimationState s = this[stateName];
            if (s == null) return false;
            playing = s;
            s.time = 0f;
            return true;
        }
        /// <summary>
        /// The switch happens at once with no blend, unlike Unity, which fades over 0.3 seconds by
        /// default.
        /// </summary>
        public void CrossFade(string stateName) { Play(stateName); }
        public bool IsPlaying(string stateName)
        {
            if (playing == null || playing.name != stateName) return false;
            return playing.wrapMode == WrapMode.Loop || playing.time < playing.clip.length;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string stateName) { return state == stateName; }
        public int nameHash { get { return state == null ? 0 : Animator.StringToHash(state); } }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        /// <summary>The state it is in; the default state is set by the scene.</summary>
        public string state;

        /// <summary>
        /// The numbers differ from Unity's hash, so a hash taken from Unity won't match these.
        /// </summary>
        public static int StringToHash(string text)
        {
            int h = 17;
            foreach (char c in text) h = h * 31 + c;
            return h == 0 ? 1 : h;
        }
        /// <summary>
        /// layer and normalizedTime are ignored and the state changes at once, unlike Unity, which
        /// starts at normalizedTime.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { state = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }
    }

    public class AudioClip : Object
    {
        public float length;
        /// <summary>A blank clip of that length.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays nothing: it logs what it starts and stops.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float endTime = -1f;
        public bool isPlaying { get { return endTime >= 0 && (loop || Time.time < endTime); } }
        public void Play()
        {
            if (clip == null) return;
            endTime = Time.time + clip.length;
            Debug.Log("[Sound] play " + clip.name + (loop ? " (loop)" : ""));
        }
        public void Stop()
        {
            if (!isPlaying) return;
            endTime = -1f;
            Debug.Log("[Sound] stop " + clip.name);
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// The force goes straight into velocity whatever the mode, unlike Unity, where only
        /// VelocityChange skips mass and time step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) { velocity = velocity + force; }
    }

    public class BoxCollider2D : Behaviour { }
}
