// Stand-in for Unity's drawing, sound and animation: state only, nothing is drawn or heard.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Media
    {
        internal static void Clear()
        {
            Shader.keywords.Clear();
            RenderSettings.skybox = null;
            AudioListener.volume = 1f;
            Camera.current = null;
        }
    }

    public class Material : Object
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public Vector2 mainTextureOffset;
        public int renderQueue = 2000;
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTextureOffset = source.mainTextureOffset;
            renderQueue = source.renderQueue;
            foreach (var pair in source.vectors) vectors[pair.Key] = pair.Value;
        }

        public void SetVector(string propertyName, Vector4 vector) { vectors[propertyName] = vector; }
        public Vector4 GetVector(string propertyName) { Vector4 v; vectors.TryGetValue(propertyName, out v); return v; }
    }

    public static class Shader
    {
        internal static readonly HashSet<string> keywords = new HashSet<string>();
        public static void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        bool ownMaterial;

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; ownMaterial = false; }
        }

        /// <summary>Reading it gives this renderer its own copy of the shared material, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (sharedMaterial == null) sharedMaterial = new Material();
                if (!ownMaterial)
                {
                    sharedMaterials[0] = new Material(sharedMaterials[0]);
                    ownMaterial = true;
                }
                return sharedMaterials[0];
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        byte[] data;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>The bytes last loaded, or an empty image's bytes.</summary>
        public byte[] EncodeToPNG() { return data ?? new byte[0]; }

        /// <summary>
        /// Any non-empty bytes count as loaded here, and width and height keep their old values.
        /// Unity returns false for data it cannot decode, and resizes the texture to the image it
        /// loads.
        /// </summary>
        public bool LoadImage(byte[] bytes)
        {
            data = bytes;
            return bytes != null && bytes.Length > 0;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera current;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying;
        /// <summary>Every clip started on this source, in order.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            isPlaying = true;
            played.Add(clip);
        }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip clip) { played.Add(clip); }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public string playing;

        /// <summary>
        /// An unknown name gets a new state here, and Play then reports true for it. Unity gives
        /// null for a clip the component does not hold, and its Play returns false.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s = states.Find(x => x.name == name);
                if (s == null) states.Add(s = new AnimationState { name = name });
                return s;
            }
        }

        public bool Play(string animation)
        {
            playing = this[animation].name;
            return true;
        }

        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() { Play(true); }
        /// <summary>
        /// withChildren is ignored here. Unity also starts or stops the child particle systems when
        /// it is true.
        /// </summary>
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { isPlaying = false; }
    }

    public static class Gizmos
    {
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}
