// Stand-in for Unity: bodies, colliders, sprites, sound, UI and the audio mixer. No physics is
// simulated and nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        /// <summary>
        /// The flag only stops velocity from being saved; nothing here is simulated in any case.
        /// </summary>
        public bool isKinematic;

        public float mass = 1;

        public PhysicsMaterial2D sharedMaterial;

        // A force acts for one fixed step of 0.02 s, as in Unity.
        public void AddForce(Vector2 force)
        {
            // Velocity changes at once here, whereas Unity applies the force at its next physics
            // step.
            velocity += force * (0.02f / mass);
        }
    }

    public class Collider2D : Component
    {
        public PhysicsMaterial2D sharedMaterial;
    }

    public class CircleCollider2D : Collider2D
    {
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AudioSource : Component
    {
        public float time;

        public void Play()
        {
        }

        public void Stop()
        {
            time = 0;
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent<T>
    {
        System.Action<T> ouvintes;

        public void AddListener(System.Action<T> ouvinte) => ouvintes += ouvinte;
        public void Invoke(T valor) => ouvintes?.Invoke(valor);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    // Like Unity's, a change of isOn or value calls the onValueChanged listeners.
    public class Controle<T> : Component
    {
        T valor;

        public Events.UnityEvent<T> onValueChanged = new Events.UnityEvent<T>();

        protected T Valor
        {
            get => valor;
            set
            {
                if (Equals(valor, value)) return;
                valor = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Toggle : Controle<bool>
    {
        public bool isOn { get => Valor; set => Valor = value; }
    }

    public class Slider : Controle<float>
    {
        /// <summary>
        /// The value is not clamped here, whereas Unity's Slider clamps it to minValue..maxValue (0
        /// to 1 by default).
        /// </summary>
        public float value { get => Valor; set => Valor = value; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, float> valores = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            valores[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => valores.TryGetValue(name, out value);
    }
}
