/*
 * Builds Unity scene content from code. Kit creates GameObjects and RectTransform-based UI
 * elements, attaches their event listeners, and writes serialized fields by name through
 * reflection, walking base classes so that private fields can be set the way a scene file sets
 * them. Art lazily creates and caches placeholder assets: a blank sprite and texture, an
 * atlas-sized texture, a skybox material and a cube mesh. The UI helpers fall back on these when
 * no sprite is given. Every UI helper goes through Rect, which goes through Go, so parenting
 * always happens before any component is added.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>What a scene file holds: objects, components, serialized references (set by field name,
    /// private ones too, as the Inspector does) and UI elements with their event listeners.</summary>
    public static class Kit
    {
        /// <summary>
        /// DeclaredOnly makes each GetField call see only the fields declared on that exact type,
        /// which is why Field walks the base-type chain itself; a base class's private fields are
        /// not returned for a derived type in any case.
        /// </summary>
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Sets serialized fields by name: Set(target, "a", x, "b", y, ...).</summary>
        public static void Set(object target, params object[] namesAndValues)
        {
            // Names and values alternate, so i steps by two. An odd-length list throws
            // IndexOutOfRangeException on its last name, and a non-string in a name slot throws
            // InvalidCastException. Fields set before a failing pair keep their new values.
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                string name = (string)namesAndValues[i];
                var f = Field(target.GetType(), name);
                if (f == null) throw new ArgumentException(target.GetType().Name + " has no field '" + name + "'");
                // FieldInfo.SetValue throws ArgumentException when the value cannot be assigned to
                // the field's type.
                f.SetValue(target, namesAndValues[i + 1]);
            }
        }

        /// <summary>
        /// Reads a field found the same way Set finds it; the cast to T throws InvalidCastException
        /// when T does not match the type of the stored value.
        /// </summary>
        public static T Get<T>(object target, string name)
        {
            var f = Field(target.GetType(), name);
            if (f == null) throw new ArgumentException(target.GetType().Name + " has no field '" + name + "'");
            return (T)f.GetValue(target);
        }

        /// <summary>
        /// Searches the most derived type first, so a field redeclared in a subclass shadows the
        /// base field of the same name; returns null when no type in the chain declares it.
        /// </summary>
        static FieldInfo Field(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Fields);
                if (f != null) return f;
            }
            return null;
        }

        // --- objects ---

        /// <summary>A GameObject under parent (set before any component is added, so assets stay assets).</summary>
        public static GameObject Go(string name, Transform parent = null, bool active = true)
        {
            var g = new GameObject(name);
            // With worldPositionStays false, the new object's local position, rotation and scale
            // stay at their defaults under the parent, instead of being adjusted to keep its old
            // world pose.
            if (parent != null) g.transform.SetParent(parent, false);
            // Deactivation comes after parenting, so an inactive object is already inactive when
            // any caller adds components to it.
            if (!active) g.SetActive(false);
            return g;
        }

        /// <summary>A GameObject with a component of type T.</summary>
        public static T Go<T>(string name, Transform parent, bool active = true) where T : Component
        {
            return Go(name, parent, active).AddComponent<T>();
        }

        public static GameObject Prefab(string name)
        {
            return Engine.CreatePrefab(name);
        }

        // --- UI (children of a Canvas carry a RectTransform) ---

        public static RectTransform Rect(string name, Transform parent, bool active = true)
        {
            var g = Go(name, parent, active);
            // Adding a RectTransform replaces the object's plain Transform and keeps the parent
            // that Go set; the returned RectTransform is the object's transform from then on.
            return g.AddComponent<RectTransform>();
        }

        /// <summary>
        /// A new RectTransform anchors at its parent's centre, so anchoredPosition is the offset
        /// from that centre and sizeDelta equals the size: (600, 480) gives a 600 by 480 rect.
        /// </summary>
        public static RectTransform Rect(string name, Transform parent, Vector2 position, Vector2 size, bool active = true)
        {
            var r = Rect(name, parent, active);
            r.anchoredPosition = position;
            r.sizeDelta = size;
            return r;
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            var t = Rect(name, parent).gameObject.AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Image Image(string name, Transform parent, Sprite sprite = null)
        {
            var i = Rect(name, parent).gameObject.AddComponent<Image>();
            // A null sprite falls back to the shared Art.Sprite, so every image made here has some
            // sprite.
            i.sprite = sprite != null ? sprite : Art.Sprite;
            return i;
        }

        /// <summary>A button with a label child; the listener is the handler the Inspector names.</summary>
        public static Button Button(string name, Transform parent, string label, UnityAction onClick)
        {
            var r = Rect(name, parent);
            // The Image is the button's background; the label is a child Text named "Label".
            r.gameObject.AddComponent<Image>().sprite = Art.Sprite;
            var b = r.gameObject.AddComponent<Button>();
            Text("Label", r, label);
            // A null onClick leaves the button with no listener.
            if (onClick != null) b.onClick.AddListener(onClick);
            return b;
        }

        public static Slider Slider(string name, Transform parent, float min, float max, bool wholeNumbers, UnityAction<float> onChanged)
        {
            var s = Rect(name, parent).gameObject.AddComponent<Slider>();
            // The range and rounding are set before the listener is added, so any value change
            // they cause is not reported to it; only changes made after this method reach
            // onChanged.
            s.minValue = min;
            s.maxValue = max;
            s.wholeNumbers = wholeNumbers;
            if (onChanged != null) s.onValueChanged.AddListener(onChanged);
            return s;
        }

        public static Scrollbar Scrollbar(string name, Transform parent, UnityAction<float> onChanged)
        {
            var s = Rect(name, parent).gameObject.AddComponent<Scrollbar>();
            if (onChanged != null) s.onValueChanged.AddListener(onChanged);
            return s;
        }

        public static Toggle Toggle(string name, Transform parent, string label, bool isOn)
        {
            var r = Rect(name, parent);
            var t = r.gameObject.AddComponent<Toggle>();
            Text("Label", r, label);
            // isOn is set after the label exists and with no listener attached, so nothing is
            // notified; grouping is left to the caller.
            t.isOn = isOn;
            return t;
        }

        /// <summary>An InputField with its Text and Placeholder children.</summary>
        public static InputField Input(string name, Transform parent, out Text text, out Text placeholder)
        {
            var r = Rect(name, parent);
            r.gameObject.AddComponent<Image>().sprite = Art.Sprite;
            var f = r.gameObject.AddComponent<InputField>();
            placeholder = Text("Placeholder", r);
            // An out parameter cannot be captured by a lambda, so the Text is copied into the
            // local variable shown, which the listener below captures.
            var shown = text = Text("Text", r);
            // The field shows what is typed in its Text child (Unity's InputField does this itself).
            f.onValueChanged.AddListener(v => shown.text = v);
            return f;
        }

        /// <summary>
        /// Builds the same field for callers that do not need its Text children.
        /// </summary>
        public static InputField Input(string name, Transform parent)
        {
            Text text, placeholder;
            return Input(name, parent, out text, out placeholder);
        }
    }

    /// <summary>Placeholder art: blank sprite, texture, materials and a unit cube mesh.</summary>
    public static class Art
    {
        static Sprite sprite;
        static Texture2D texture;
        static Mesh cube;
        static Texture2D atlas;
        static Material skybox;

        /// <summary>
        /// Each property creates its asset on first read and returns the same cached instance
        /// afterwards.
        /// </summary>
        public static Texture2D Texture
        {
            // A fresh 16 by 16 texture; its pixels are never written here.
            get { return texture ?? (texture = new Texture2D(16, 16)); }
        }

        public static Sprite Sprite
        {
            // The sprite spans the whole 16 by 16 cached Texture, with its pivot at the centre
            // (0.5, 0.5).
            get { return sprite ?? (sprite = UnityEngine.Sprite.Create(Texture, new UnityEngine.Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f))); }
        }

        /// <summary>The block atlas: 16x16 tiles of 16 pixels.</summary>
        public static Texture2D Atlas
        {
            // 256 pixels on each side holds 16 tiles of 16 pixels per row and per column.
            get { return atlas ?? (atlas = new Texture2D(256, 256)); }
        }

        /// <summary>The blended day/night skybox material (has _Blend).</summary>
        public static Material Skybox
        {
            get
            {
                if (skybox != null) return skybox;
                // The material starts with _Blend at 0 and is the one instance shared by every
                // reader of the property.
                skybox = new Material(Shader.Find("Skybox/CubeBlended"));
                skybox.SetFloat("_Blend", 0f);
                return skybox;
            }
        }

        /// <summary>
        /// Every element is the same shared Sprite instance. n = 0 gives an empty array, and a
        /// negative n throws OverflowException.
        /// </summary>
        public static Sprite[] Sprites(int n)
        {
            var a = new Sprite[n];
            for (int i = 0; i < n; i++) a[i] = Sprite;
            return a;
        }

        /// <summary>
        /// Unlike the properties, each call makes a new Material.
        /// </summary>
        public static Material Material()
        {
            return new Material(Shader.Find("Standard"));
        }

        /// <summary>A unit cube centred on the origin (24 vertices, 12 triangles, uvs), as a block model mesh.</summary>
        public static Mesh Cube
        {
            get
            {
                if (cube != null) return cube;
                // Each of the six faces gets its own four vertices and six indices, so no vertex
                // is shared between faces, and RecalculateNormals therefore yields flat per-face
                // normals.
                var v = new Vector3[24];
                var uv = new Vector2[24];
                var tris = new int[36];
                Vector3[] normals = { Vector3.up, Vector3.down, Vector3.left, Vector3.right, Vector3.forward, Vector3.back };
                for (int f = 0; f < 6; f++)
                {
                    Vector3 n = normals[f];
                    // a and b are two unit axes spanning the face. a is right for the up and down
                    // faces, where up would be parallel to the normal and the cross product would
                    // be zero. For the up face, a = (1,0,0), b = Cross(up, right) = (0,0,-1) and c
                    // = (0,0.5,0), so the first corner is (-0.5,0.5,0.5).
                    Vector3 a = Mathf.Abs(n.y) > 0.5f ? Vector3.right : Vector3.up;
                    Vector3 b = Vector3.Cross(n, a);
                    Vector3 c = n * 0.5f;
                    v[f * 4] = c - a * 0.5f - b * 0.5f;
                    v[f * 4 + 1] = c + a * 0.5f - b * 0.5f;
                    v[f * 4 + 2] = c + a * 0.5f + b * 0.5f;
                    v[f * 4 + 3] = c - a * 0.5f + b * 0.5f;
                    // Each face maps the full 0..1 UV square, so every face shows the whole
                    // texture.
                    uv[f * 4] = new Vector2(0, 0);
                    uv[f * 4 + 1] = new Vector2(1, 0);
                    uv[f * 4 + 2] = new Vector2(1, 1);
                    uv[f * 4 + 3] = new Vector2(0, 1);
                    // Each quad is split into triangles 0-2-1 and 0-3-2, offset by the face's
                    // first vertex; for face 2, indices 12 to 17 are 8, 10, 9, 8, 11, 10.
                    int[] q = { 0, 2, 1, 0, 3, 2 };
                    for (int k = 0; k < 6; k++) tris[f * 6 + k] = f * 4 + q[k];
                }
                cube = new Mesh();
                cube.name = "Cube";
                cube.vertices = v;
                cube.uv = uv;
                cube.triangles = tris;
                cube.RecalculateNormals();
                cube.RecalculateBounds();
                return cube;
            }
        }
    }
}
