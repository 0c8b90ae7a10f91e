// Stand-in for the Unity engine (UnityEngine.CoreModule, AudioModule, AssetBundleModule): asset
// bundles and the assets they hold, sound sources, textures and sprites. A bundle file holds one
// asset named after the file: its text, a blank texture, a silent clip or a prefab layout.
using System;
using System.IO;
using UnityStandIn;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly string path;
        private readonly string assetName;

        private AssetBundle(string path)
        {
            this.path = path;
            assetName = Path.GetFileNameWithoutExtension(path);
            name = assetName;
        }

        /// <summary>The bundle at path, or null when there is no such file.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            return File.Exists(path) ? new AssetBundle(path) : null;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        /// <summary>The asset by its own kind: a prefab layout, else a texture.</summary>
        public Object LoadAsset(string name)
        {
            return LoadAsset(name, Layout.IsLayout(File.ReadAllText(path)) ? typeof(GameObject) : typeof(Texture2D));
        }

        private Object LoadAsset(string name, Type type)
        {
            if (destroyed || !string.Equals(name, assetName, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            Object asset;
            if (type == typeof(GameObject))
            {
                asset = Layout.Load(File.ReadAllText(path));
            }
            else if (type == typeof(TextAsset))
            {
                asset = new TextAsset(File.ReadAllText(path));
            }
            else if (type == typeof(AudioClip))
            {
                asset = new AudioClip();
            }
            else if (type == typeof(Sprite))
            {
                asset = Sprite.Create(Texture2D.FromBytes(File.ReadAllBytes(path)), new Rect(), Vector2.zero);
            }
            else if (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Object))
            {
                asset = Texture2D.FromBytes(File.ReadAllBytes(path));
            }
            else
            {
                return null;
            }
            if (!(asset is GameObject))
            {
                asset.name = assetName;
            }
            return asset;
        }

        /// <summary>
        /// The flag is ignored: this only marks the bundle unloaded, so assets already taken from
        /// it stay usable, unlike Unity, where Unload(true) also destroys them.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            destroyed = true;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    /// <summary>A silent clip: it has a name and a length, and nothing to hear.</summary>
    public class AudioClip : Object
    {
        public float length
        {
            // Every clip here lasts a fixed 2 seconds, unlike Unity, where length is the real
            // duration of the sound.
            get { return 2f; }
        }
    }

    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom,
    }

    /// <summary>Keeps what plays and how loud; a clip that does not loop ends after its length.</summary>
    public class AudioSource : Behaviour
    {
        private float playStarted;
        private bool playing;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public float minDistance;
        public float maxDistance;
        public AudioRolloffMode rolloffMode;

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Engine.Now - playStarted < clip.length); }
        }

        public void Play()
        {
            playing = true;
            playStarted = Engine.Now;
        }

        public void Stop()
        {
            playing = false;
        }

        /// <summary>
        /// Only clip, volume and loop reach the copy; minDistance, maxDistance and rolloffMode keep
        /// their defaults, unlike a Unity Instantiate, which copies every serialized setting.
        /// </summary>
        internal override void CopyTo(Component copy, Cloner cloner)
        {
            AudioSource a = (AudioSource)copy;
            a.clip = clip;
            a.volume = volume;
            a.loop = loop;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
    }

    /// <summary>A blank texture of a size: a PNG file's own size, or 2 by 2.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
        }

        internal static Texture2D FromBytes(byte[] data)
        {
            Texture2D t = new Texture2D(2, 2);
            t.LoadImage(data);
            return t;
        }

        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!Png.Size(data, out w, out h))
            {
                return false;
            }
            width = w;
            height = h;
            return true;
        }

        /// <summary>
        /// Gives a blank PNG of the texture's size, unlike Unity, which encodes the texture's
        /// actual pixels.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            return Png.Blank(width, height);
        }

        /// <summary>
        /// Does nothing here, unlike Unity, which copies pixels from the active render target into
        /// the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
        }

        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class Font : Object
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;

        internal override void CopyTo(Component copy, Cloner cloner)
        {
            ((CanvasGroup)copy).alpha = alpha;
        }
    }

    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }
}
