// Stand-in for the Unity engine's built-in components, audio and assets, and for its UI and
// event types. They hold the state the scripts set and read; nothing is drawn or simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Vector2 size = Vector2.one;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1;
        public float gravityScale = 1;

        // A force acts for one physics step.
        public void AddForce(Vector2 force) => velocity += force * (Time.fixedDeltaTime / mass);
    }

    public class DistanceJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public float distance = 1;
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class CircleCollider2D : Collider2D
    {
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    // A clip plays for its length in unscaled time; a looping one until it is stopped.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float started = -1;
        public bool isPlaying => started >= 0 && clip != null && (loop || Time.unscaledTime - started < clip.length);
        public void Play() => started = Time.unscaledTime;
        public void Stop() => started = -1;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var call in listeners.ToList()) call();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (var call in listeners.ToList()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Image : Behaviour
    {
        public Material material;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;
        public Image image => GetComponent<Image>();
    }

    // Setting a new value fires onValueChanged.
    public class Toggle : Behaviour
    {
        [SerializeField]
        bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }

        public void SetIsOnWithoutNotify(bool value) => on = value;
    }
}
