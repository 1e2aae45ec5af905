// Stand-in for Unity: the objects of a scene, their components and transforms.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destruido;

        public virtual string name { get; set; }

        public static implicit operator bool(Object objeto)
        {
            return objeto != null && !objeto.destruido;
        }

        public static void Destroy(Object objeto)
        {
            // Here the destroy takes effect at once and removes the object from the scene list;
            // Unity destroys at the end of the frame.
            objeto.destruido = true;

            if (objeto is GameObject go)
            {
                GameObject.cena.Remove(go);
                go.componentes.ForEach(c => c.destruido = true);
            }
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            return GameObject.cena.Where(g => g.ativoNaCena).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject origem = original as GameObject;
            GameObject copia = new GameObject(origem.name) { tag = origem.tag, layer = origem.layer };

            // Only the root's components are copied, shallowly through MemberwiseClone, and
            // rotation is ignored; Unity clones the whole hierarchy.
            foreach (var c in origem.componentes.Where(c => !(c is Transform)))
            {
                Component novo = (Component)c.MemberwiseClone();
                novo.gameObject = copia;
                if (novo is MonoBehaviour mb) mb.iniciado = false;
                copia.componentes.Add(novo);
            }

            copia.transform.localScale = origem.transform.localScale;
            copia.transform.position = position;
            return copia as T;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> cena = new List<GameObject>();

        internal List<Component> componentes = new List<Component>();

        public string tag;

        public int layer;

        public bool activeSelf { get; private set; } = true;

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            cena.Add(this);
        }

        internal bool ativoNaCena => activeSelf && (transform.parent == null || transform.parent.gameObject.ativoNaCena);

        // The object itself and its active children, at every depth.
        internal IEnumerable<GameObject> ComFilhos()
        {
            return new[] { this }.Concat(cena.Where(g => g.transform.parent == transform && g.activeSelf).SelectMany(g => g.ComFilhos()));
        }

        public void SetActive(bool value)
        {
            // Only the flag changes here; Unity also calls OnEnable or OnDisable.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T componente = new T { gameObject = this };
            componentes.Add(componente);
            return componente;
        }

        public T GetComponent<T>() where T : Component
        {
            return componentes.OfType<T>().FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return cena.Where(g => g.tag == tag && g.ativoNaCena).ToArray();
        }

        // Calls the named method, private ones too, on each behaviour of the object.
        public void SendMessage(string methodName, object value)
        {
            // A method found on no behaviour is skipped silently here, whereas Unity's SendMessage
            // logs an error when there is no receiver.
            foreach (var mb in componentes.OfType<MonoBehaviour>().ToList())
            {
                mb.Chamar(methodName, new[] { value });
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name => gameObject.name;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return gameObject.ComFilhos().SelectMany(g => g.componentes.OfType<T>()).ToArray();
        }

        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.GetComponent<T>()) return t.GetComponent<T>();
            }

            return null;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool iniciado;

        internal void Chamar(string metodo, object[] valores = null)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DoNotWrapExceptions;
            GetType().GetMethod(metodo, flags)?.Invoke(this, flags, null, valores, null);
        }
    }

    public class Transform : Component
    {
        public Transform parent { get; set; }

        public Vector3 localPosition;

        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
    }
}
