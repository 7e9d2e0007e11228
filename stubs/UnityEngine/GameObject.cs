// Stand-in for the Unity engine: GameObject (name, active flags, components; missing ones are added blank).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true, asset, kept;
        readonly RectTransform rectTransform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            asset = Engine.assetMode > 0;
            rectTransform = new RectTransform { owner = this };
            components.Add(rectTransform);
            if (!asset) Engine.roots.Add(this);
        }

        public Transform transform => rectTransform;
        public GameObject gameObject => this;
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => !asset && !destroyed && activeFlag && (rectTransform.parent == null || rectTransform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { if (activeFlag == value) return; activeFlag = value; Engine.Refresh(this); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Engine.Add(this, type, -1);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        /// <summary>
        /// A missing component is added blank here, unlike Unity, which returns null;
        /// GetComponentInChildren falls back to this too.
        /// </summary>
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType) ?? Engine.Add(this, type, 1);

        public T GetComponentInChildren<T>() => Engine.Tree(this, false).SelectMany(g => g.components).OfType<T>().FirstOrDefault() is T found ? found : GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Engine.Tree(this, includeInactive).SelectMany(g => g.components).OfType<T>().ToArray();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// When no active object has the name, a new one is made here, where Unity returns null.
        /// </summary>
        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy) ?? new GameObject(name);
    }
}
