// Stand-in for the Unity engine: only the members that the plug-in and the example call.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class GameObject : Object
    {
        // Creates the component on this object and calls its Awake, as the engine does.
        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            componentType.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        // Plays the clip from its start; with no clip nothing plays.
        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    // A bundle here is a zip archive whose entries are its clips, in entry order.
    public class AssetBundle : Object
    {
        private string[] assetNames;

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            using (ZipArchive archive = ZipFile.OpenRead(path))
            {
                return new AssetBundle { name = Path.GetFileName(path), assetNames = archive.Entries.Select(entry => entry.Name).ToArray() };
            }
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return assetNames.Select(assetName => new AudioClip { name = assetName }).OfType<T>().ToArray();
        }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
    }

    public class Animator : Behaviour
    {
        private int stateHash;

        public void Play(int stateNameHash)
        {
            stateHash = stateNameHash;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { fullPathHash = stateHash };
        }
    }
}
