// Stand-in for the Unity engine: plain objects and components, and an asset bundle read from "Type path" lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
	}

	public class Shader : Object {
		/// <summary>
		/// This stub always returns a new shader with the requested name, where Unity returns null
		/// for one it cannot find.
		/// </summary>
		public static Shader Find(string name) {
			return new Shader { name = name };
		}
	}

	public class Material : Object {
		public Shader shader;
	}

	public class Mesh : Object {
	}

	public class Sprite : Object {
	}

	public class Component : Object {
		public GameObject gameObject;
	}

	public class MonoBehaviour : Component {
	}

	public class Renderer : Component {
	}

	public class GameObject : Object {
		private readonly List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
		}

		public T AddComponent<T>() where T : Component, new() {
			var component = new T { gameObject = this };
			components.Add(component);
			typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
			return component;
		}

		/// <summary>
		/// This stub searches only the object's own components and ignores includeInactive, while
		/// Unity also searches children.
		/// </summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			return components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>() {
			return components.OfType<T>().FirstOrDefault();
		}
	}

	public class AssetBundle : Object {
		private readonly List<Object> assets = new List<Object>();

		/// <summary>
		/// This stub reads "Type path" text lines instead of Unity's binary bundle format.
		/// </summary>
		public static AssetBundle LoadFromStream(Stream stream) {
			var bundle = new AssetBundle();
			using (var reader = new StreamReader(stream)) {
				string line;
				while ((line = reader.ReadLine()) != null) {
					var typeAndPath = line.Split(new[] { ' ' }, 2);
					var asset = (Object)Activator.CreateInstance(Type.GetType("UnityEngine." + typeAndPath[0]));
					asset.name = typeAndPath[1];
					bundle.assets.Add(asset);
				}
			}
			return bundle;
		}

		public T LoadAsset<T>(string name) where T : Object {
			return assets.OfType<T>().FirstOrDefault(asset => asset.name == name);
		}
	}

	public static class Debug {
		public static void LogWarning(object message) {
			Console.WriteLine(message);
		}

		public static void LogError(object message) {
			Console.WriteLine(message);
		}
	}
}

namespace UnityEngine.Rendering {
	public enum ShadowCastingMode {
		On = 1
	}
}
