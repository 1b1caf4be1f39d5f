// Stand-in for BepInEx, the mod loader that starts the plug-in in the game: only what the plug-in names.
using System;
using UnityEngine;

namespace BepInEx {
	public class BaseUnityPlugin : MonoBehaviour {
	}

	public class BepInPlugin : Attribute {
		public BepInPlugin(string guid, string name, string version) {
		}
	}

	public class BepInDependency : Attribute {
		public enum DependencyFlags {
			HardDependency = 1
		}

		public BepInDependency(string guid, DependencyFlags flags) {
		}
	}
}

namespace BepInEx.Configuration {
	public class ConfigFile {
	}
}
