// Stand-in for UnityEngine.Networking (a lone host: the server is always active), UnityEngine.Events,
// UnityEngine.SceneManagement and UnityEngine.UI (images hold their sprite and colour; nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)] public class SyncVarAttribute : Attribute { }

    public class NetworkIdentity : Behaviour
    {
        public bool isServer => true;
        public bool hasAuthority => true;
        public bool spawned { get; internal set; }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isServer => NetworkServer.active;
        public bool hasAuthority => true;
    }

    public static class NetworkServer
    {
        /// <summary>
        /// Starts true and nothing here turns it off, so every NetworkBehaviour reports isServer;
        /// in Unity the server is active only after it is started.
        /// </summary>
        public static bool active = true;
        /// <summary>The prefabs registered as networked (what the game may spawn).</summary>
        internal static readonly HashSet<string> registeredPrefabs = new HashSet<string>();
        public static void Spawn(GameObject obj)
        {
            var identity = obj.GetComponent<NetworkIdentity>();
            if (!identity) { Debug.LogError("SpawnObject " + obj.name + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj.name); return; }
            var prefabName = obj.name.Replace("(Clone)", "");
            if (!registeredPrefabs.Contains(prefabName)) Debug.LogWarning("Spawned object " + prefabName + " is not a registered network prefab; clients can't spawn it.");
            identity.spawned = true;
        }
        public static void RegisterPrefab(GameObject prefab) => registeredPrefabs.Add(prefab.name);
    }
}

namespace UnityEngine.Events
{
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public PersistentCall[] persistentCalls = new PersistentCall[0];
        protected void InvokePersistent(object[] args)
        {
            foreach (var call in persistentCalls)
            {
                if (!call.target) continue;
                var m = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .First(x => x.Name == call.methodName && x.GetParameters().Length == args.Length);
                try { m.Invoke(call.target, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) => listeners.Add(call);
        public void RemoveListener(Action call) => listeners.Remove(call);
        public void Invoke() { InvokePersistent(new object[0]); foreach (var l in listeners.ToArray()) l(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<Action<T0>> listeners = new List<Action<T0>>();
        public void AddListener(Action<T0> call) => listeners.Add(call);
        public void RemoveListener(Action<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg) { InvokePersistent(new object[] { arg }); foreach (var l in listeners.ToArray()) l(arg); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active = new Scene { name = "title" };
        /// <summary>Fired when a newly loaded scene becomes active, before its objects start.</summary>
        public static event Action<Scene, Scene> activeSceneChanged;
        public static Scene GetActiveScene() => active;
        /// <summary>Host side: unloads the scene's objects, loads the named scene's (resources.json's `scenes/name`) and makes it active.</summary>
        public static void LoadScene(string sceneName)
        {
            // The switch happens at once inside this call, while Unity's LoadScene finishes in the
            // next frame; the old objects' OnDestroy runs before the new scene's objects are
            // built.
            Engine.UnloadScene();
            var objects = AssetBundle.Game.LoadAsset<GameObject>("scenes/" + sceneName);
            if (objects) Object.Instantiate(objects);
            var previous = active;
            active = new Scene { name = sceneName };
            activeSceneChanged?.Invoke(previous, active);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material;
        public static Material defaultGraphicMaterial => defaultMaterial ??= new Material((Shader)null) { name = "Default UI Material" };
        static Material defaultMaterial;
    }
    public class Image : Graphic
    {
        public Sprite sprite;
        public bool preserveAspect;
    }
    public class RawImage : Graphic { public Texture texture; }
}
