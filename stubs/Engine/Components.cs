// Stand-in of UnityEngine's built-in components and assets (Camera, renderers, Sprite, ParticleSystem, audio, TextMesh, 2D physics) for running the game's scripts headless; not Unity.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                // This takes the first tagged Camera found without checking that it is enabled,
                // while Unity's Camera.main returns only an enabled camera.
                foreach (GameObject go in Player.Hierarchy(false))
                {
                    Camera c = go.CompareTag("MainCamera") ? go.GetComponent<Camera>() : null;
                    if (c != null)
                    {
                        return c;
                    }
                }
                return null;
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public Gradient colorGradient { get; set; }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// This does nothing here, while Unity starts emitting particles.
        /// </summary>
        public void Play()
        {
        }

        public void Pause()
        {
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        /// <summary>
        /// This only prints the clip name and ignores both volumes, whereas Unity plays the sound.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (isActiveAndEnabled && clip != null)
            {
                EngineHost.Print("sound: " + clip.name);
            }
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Rigidbody2D : Component
    {
        private float angle;

        public float rotation
        {
            get
            {
                float z = transform.eulerAngles.z;
                return Mathf.Abs(Mathf.DeltaAngle(z, angle)) < 1e-3f ? angle : z;
            }
            set
            {
                angle = value;
                Vector3 e = transform.eulerAngles;
                transform.eulerAngles = new Vector3(e.x, e.y, value);
            }
        }

        public void MovePosition(Vector2 position) => transform.position = new Vector3(position.x, position.y, transform.position.z);
        public void MoveRotation(float angle) => rotation = angle;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    public class Collision2D
    {
        private readonly ContactPoint2D contact;

        internal Collision2D(Collider2D other, Vector2 point)
        {
            collider = other;
            contact = new ContactPoint2D { point = point };
        }

        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
        /// <summary>
        /// This ignores the index and returns the one stored contact, unlike Unity, which keeps
        /// every contact point.
        /// </summary>
        public ContactPoint2D GetContact(int index) => contact;
    }
}
