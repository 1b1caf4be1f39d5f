// Stand-in for R2API, the modding library: skins made from a SkinDefInfo, texts added to the game's language table, and a static field reader.
using System;
using System.Reflection;
using RoR2;
using UnityEngine;

namespace R2API {
	public static class LoadoutAPI {
		public struct SkinDefInfo {
			public SkinDef[] BaseSkins;
			public Sprite Icon;
			public string NameToken;
			public string UnlockableName;
			public GameObject RootObject;
			public CharacterModel.RendererInfo[] RendererInfos;
			public SkinDef.MeshReplacement[] MeshReplacements;
			public SkinDef.GameObjectActivation[] GameObjectActivations;
			public SkinDef.ProjectileGhostReplacement[] ProjectileGhostReplacements;
			public SkinDef.MinionSkinReplacement[] MinionSkinReplacements;
			public string Name;
		}

		/// <summary>
		/// This stub copies only the name, token, icon, root object, base skins, renderer infos and
		/// mesh replacements, while R2API also carries over the unlockable, object activations and
		/// ghost and minion replacements.
		/// </summary>
		public static SkinDef CreateNewSkinDef(SkinDefInfo skin) {
			return new SkinDef {
				name = skin.Name,
				nameToken = skin.NameToken,
				icon = skin.Icon,
				rootObject = skin.RootObject,
				baseSkins = skin.BaseSkins,
				rendererInfos = skin.RendererInfos,
				meshReplacements = skin.MeshReplacements
			};
		}
	}

	public static class LanguageAPI {
		public static void Add(string key, string value) {
			Add(key, value, "");
		}

		public static void Add(string key, string value, string language) {
			Language.strings[language + "|" + key] = value;
		}
	}
}

namespace R2API.Utils {
	public class R2APISubmoduleDependency : Attribute {
		public R2APISubmoduleDependency(params string[] submodules) {
		}
	}

	public enum CompatibilityLevel {
		NoNeedForSync
	}

	public enum VersionStrictness {
		EveryoneNeedSameModVersion
	}

	public class NetworkCompatibility : Attribute {
		public NetworkCompatibility(CompatibilityLevel compatibility, VersionStrictness versionStrictness) {
		}
	}

	public static class Reflection {
		public static T GetFieldValue<T>(Type staticType, string fieldName) {
			return (T)staticType.GetField(fieldName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
		}
	}
}
