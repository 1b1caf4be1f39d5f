// Stand-in for Risk of Rain 2's own code (Assembly-CSharp) and its On hooks (MMHOOK): skins, the body catalog and the language table.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace RoR2 {
	/// <summary>
	/// SkinDef derives from a plain Object in this stub, so new SkinDef { } works, while in the
	/// game it is a ScriptableObject.
	/// </summary>
	public class SkinDef : UnityEngine.Object {
		public struct GameObjectActivation {
		}

		public struct MeshReplacement {
			public Renderer renderer;
			public Mesh mesh;
		}

		public struct MinionSkinReplacement {
		}

		public struct ProjectileGhostReplacement {
		}

		public string nameToken;
		public Sprite icon;
		public GameObject rootObject;
		public SkinDef[] baseSkins;
		public CharacterModel.RendererInfo[] rendererInfos;
		public MeshReplacement[] meshReplacements;
	}

	public class CharacterModel {
		public struct RendererInfo {
			public Renderer renderer;
			public Material defaultMaterial;
			public ShadowCastingMode defaultShadowCastingMode;
			public bool ignoreOverlays;
		}
	}

	public class ModelSkinController : MonoBehaviour {
		public SkinDef[] skins;
	}

	public static class BodyCatalog {
		private static GameObject[] bodyPrefabs = new GameObject[0];
		private static SkinDef[][] skins = new SkinDef[0][];

		public static void SetBodyPrefabs(GameObject[] newBodyPrefabs) {
			bodyPrefabs = newBodyPrefabs;
		}

		public static void Init() {
			global::On.RoR2.BodyCatalog.Run(() => {
				skins = Array.ConvertAll(bodyPrefabs, body => body.GetComponentInChildren<ModelSkinController>()?.skins ?? new SkinDef[0]);
			});
		}

		public static GameObject FindBodyPrefab(string bodyName) {
			return Array.Find(bodyPrefabs, body => body.name == bodyName);
		}

		public static int FindBodyIndex(GameObject bodyPrefab) {
			return Array.IndexOf(bodyPrefabs, bodyPrefab);
		}

		public static SkinDef[] GetBodySkins(int bodyIndex) {
			return skins[bodyIndex];
		}
	}

	public static class Language {
		internal static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

		public static string GetString(string token, string language) {
			string text;
			return strings.TryGetValue(language + "|" + token, out text) || strings.TryGetValue("|" + token, out text) ? text : token;
		}
	}
}

namespace RoR2.Skills {
	public class SkillDef {
	}
}

namespace On.RoR2 {
	public static class BodyCatalog {
		public delegate void orig_Init();

		public delegate void hook_Init(orig_Init orig);

		public static event hook_Init Init;

		internal static void Run(orig_Init original) {
			var call = original;
			foreach (hook_Init hook in Init?.GetInvocationList() ?? new Delegate[0]) {
				var inner = call;
				call = () => hook(inner);
			}
			call();
		}
	}
}
