// Helpers that build scenes and prefabs in code, as Unity's scene files would hold them. Art and sound are
// blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Extension methods here return the object they were given, so building calls chain, as in
    /// Obj(...).At(...).Tagged(...).
    /// </summary>
    public static class Build
    {
        // The HUD camera of the scene being built: 2D Toolkit's orthographic camera, 1 world unit a pixel.
        public static Camera Hud;

        /// <summary>
        /// Creates a named object, adds the given components in order, and hangs it under the
        /// parent when one is given.
        /// </summary>
        public static GameObject Obj(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                // Local position and rotation are zeroed after parenting, so a child starts at its
                // parent's origin and facing, whatever the parent's pose.
                go.transform.parent = parent;
                go.transform.localPosition = Vector3.zero;
                go.transform.localEulerAngles = Vector3.zero;
            }
            foreach (Type t in components)
                go.AddComponent(t);
            return go;
        }

        /// <summary>
        /// Sets the world position, not the local one.
        /// </summary>
        public static GameObject At(this GameObject go, float x, float y, float z)
        {
            go.transform.position = new Vector3(x, y, z);
            return go;
        }

        public static GameObject Tagged(this GameObject go, string tag)
        {
            go.tag = tag;
            return go;
        }

        public static GameObject Inactive(this GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        public static T Get<T>(this GameObject go) => go.GetComponent<T>();

        public static T Add<T>(this GameObject go) where T : Component => go.AddComponent<T>();

        // Makes the children along a path ("ROOT/kanone/...") and returns the last.
        public static Transform Path(this GameObject go, string path)
        {
            Transform t = go.transform;
            // Each name is looked up among the current node's direct children and made only when
            // absent, so paths sharing a prefix share nodes: "ROOT/bug" then "ROOT/heck" give one
            // ROOT with two children.
            foreach (string part in path.Split('/'))
                t = t.Find(part) ?? Obj(part, t).transform;
            return t;
        }

        public static GameObject ViewCamera(string name, float fieldOfView = 60f)
        {
            GameObject go = Obj(name, null, typeof(Camera));
            go.Get<Camera>().fieldOfView = fieldOfView;
            return go;
        }

        /// <summary>
        /// Must run before Sprite, Text or Clipped, which read Hud; a later call replaces Hud for
        /// HUD objects built after it.
        /// </summary>
        public static GameObject HudCamera()
        {
            GameObject go = Obj("tk2dCamera", null, typeof(Camera)).At(0f, 5000f, -10f);
            Hud = go.Get<Camera>();
            Hud.orthographic = true;
            return go;
        }

        // A HUD object drawn as a sprite (or a text mesh, or a clipped sprite), x, y pixels from the centre of the screen.
        public static GameObject Sprite(string name, float x, float y, Transform parent = null, params Type[] scripts) =>
            Hud2D(name, x, y, parent, typeof(tk2dSprite), scripts);

        public static GameObject Text(string name, float x, float y, Transform parent = null, params Type[] scripts) =>
            Hud2D(name, x, y, parent, typeof(tk2dTextMesh), scripts);

        public static GameObject Clipped(string name, float x, float y, Transform parent = null, params Type[] scripts) =>
            Hud2D(name, x, y, parent, typeof(tk2dClippedSprite), scripts);

        static GameObject Hud2D(string name, float x, float y, Transform parent, Type look, Type[] scripts)
        {
            GameObject go = Obj(name, parent, typeof(MeshRenderer), look, typeof(tk2dCameraAnchor));
            var anchor = go.Get<tk2dCameraAnchor>();
            anchor.AnchorCamera = Hud;
            anchor.AnchorOffsetPixels = new Vector2(x, y);
            // The object is placed at once, 10 units in front of the HUD camera, because the
            // anchor keeps the depth it finds when it re-places the object; with the HUD camera
            // unrotated at (0, 5000, -10), x = 100, y = -50 gives world (100, 4950, 0).
            go.transform.position = Hud.ScreenToWorldPoint(new Vector3(Screen.width / 2f + x, Screen.height / 2f + y, 10f));
            foreach (Type t in scripts)
                go.AddComponent(t);
            return go;
        }

        public static GameObject Audio(string name, Transform parent = null) => Obj(name, parent, typeof(AudioSource));

        // Each still-empty inspector field of the game's scripts: the scene's object where the field is of a game
        // type, else a blank object of the field's engine or plug-in type (a blank game object is an effect: a
        // particle system).
        public static void FillBlanks()
        {
            // While prefabs are being registered, the candidates are every prefab with all its
            // descendants, parents before children; otherwise the objects PlayerLoop reports for
            // the scene.
            List<GameObject> objects = PlayerLoop.CreatingAssets ? Prefabs.Made.SelectMany(Tree).ToList() : PlayerLoop.Objects();
            // Both lists are fixed before filling, because Blank makes new objects: those are
            // neither filled themselves nor offered as targets for game-type fields.
            foreach (MonoBehaviour b in objects.SelectMany(go => go.GetComponentsOfGame()).ToList())
            {
                // Only public instance fields are filled; value-type fields never count as empty,
                // since their boxed value is never null.
                foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    object value = f.GetValue(b);
                    // Null counts as empty, and so does a Unity object that tests false through
                    // its bool conversion.
                    if (value != null && !(value is UnityEngine.Object o && !o))
                        continue;
                    // When Blank gives null the field stays as it was.
                    object blank = Blank(f.FieldType, f.Name, objects);
                    if (blank != null)
                        f.SetValue(b, blank);
                }
            }
        }

        /// <summary>
        /// Depth-first, each object before its children, read from the transform's child list.
        /// </summary>
        static IEnumerable<GameObject> Tree(GameObject go) =>
            new[] { go }.Concat(go.transform._children.SelectMany(child => Tree(child.gameObject)));

        /// <summary>
        /// Only scripts whose type is defined in the game's own assembly (the one holding
        /// Submarine) are filled; engine and plug-in components are left alone.
        /// </summary>
        static IEnumerable<MonoBehaviour> GetComponentsOfGame(this GameObject go) =>
            go._components.OfType<MonoBehaviour>().Where(b => b.GetType().Assembly == typeof(Submarine).Assembly);

        /// <summary>
        /// The checks run in order: GameObject and Transform fields get new objects; a game
        /// Component type reuses the first such component among the candidates, or null; a game
        /// type that isn't a Component gets null; other Components get a fresh object carrying one;
        /// any other concrete class with a parameterless constructor gets a new instance.
        /// </summary>
        static object Blank(Type type, string name, List<GameObject> objects)
        {
            if (type == typeof(GameObject))
                return Made(Obj(name, null, typeof(ParticleSystem)));
            if (type == typeof(Transform))
                return Made(new GameObject(name)).transform;
            if (type.Assembly == typeof(Submarine).Assembly)
                return typeof(Component).IsAssignableFrom(type)
                    ? objects.Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null) : null;
            if (typeof(Component).IsAssignableFrom(type))
                return Made(new GameObject(name)).AddComponent(type);
            if (type.IsClass && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(type);
            return null;
        }

        /// <summary>
        /// During prefab registration a blank object joins Prefabs.Made, the list Register builds
        /// and FillBlanks searches.
        /// </summary>
        static GameObject Made(GameObject go)
        {
            if (PlayerLoop.CreatingAssets)
                Prefabs.Made.Add(go);
            return go;
        }
    }
}
