// Stand-in for the Unity engine: the components, UI and event system calls that the game's scripts
// in src/ use. Sounds and pictures are only kept, so the host can show them. It is not Unity.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>Mass 1; position and rotation are its transform's.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public bool freezeRotation { get; set; }
        public float gravityScale { get; set; } = 1;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public float rotation
        {
            get => transform.rotation.angle;
            set => transform.rotation = Quaternion.Euler(0, 0, value);
        }

        public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;

        /// <summary>One physics step: moves by the velocity, turns unless freezeRotation.</summary>
        internal void Step(float dt)
        {
            position += velocity * dt;
            if (!freezeRotation) rotation += angularVelocity * dt;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    /// <summary>Filled by the host with what the physics engine would report.</summary>
    public class Collision2D
    {
        public Collider2D collider;
        public Rigidbody2D rigidbody;
        public Vector2 relativeVelocity;

        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Keeps what it plays and at which volume.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot { get; private set; }
        public float lastOneShotVolume { get; private set; }
        public int oneShots { get; private set; }

        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            lastOneShot = oneShot;
            lastOneShotVolume = volume * volumeScale;
            oneShots++;
        }
    }

    public class SpriteRenderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class Texture2D : Object
    {
    }

    public class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public bool fillCenter { get; set; } = true;
    }

    public class RawImage : Graphic
    {
        public Texture2D texture { get; set; }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white };
    }
}

namespace UnityEngine.EventSystems
{
    public static class EventSystem
    {
        /// <summary>
        /// A click as the event system gives it: only an active, interactable Button under shown
        /// canvases runs its onClick.
        /// </summary>
        public static bool Click(GameObject target)
        {
            Button button = target.GetComponent<Button>();
            if (button == null || !button.isActiveAndEnabled || !button.interactable || !Engine.Shown(target)) return false;
            button.onClick.Invoke();
            return true;
        }
    }
}
