/*
 * Loads an embedded asset bundle, swaps the shader on four of its materials to the game's deferred
 * standard shader, registers display names for two skins, and appends two skins to the CrocoBody
 * prefab once the body catalog has initialized. Awake must load the bundle first, because the
 * shader swap and every later asset load read the shared static assetBundle. The catalog hook runs
 * the original init before adding skins, so the prefab and the catalog's skin table exist. Each
 * skin method grows the model's skin array and writes it back into the catalog, and catches its
 * own exceptions, so one failing skin does not stop the other.
 */
using BepInEx;
using BepInEx.Configuration;
using RoR2;
using RoR2.Skills;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering;
using R2API;
using R2API.Utils;

namespace FlattFemAcrid {
	[R2APISubmoduleDependency(new string[]
	{
		nameof(LoadoutAPI),
		nameof(LanguageAPI)
	})]
	[NetworkCompatibility(CompatibilityLevel.NoNeedForSync, VersionStrictness.EveryoneNeedSameModVersion)]
	[BepInDependency("com.bepis.r2api", BepInDependency.DependencyFlags.HardDependency),
		BepInPlugin("com.alriVia.FlattFemAcrid", "Flatt Fem Acrid", "1.0.0")]
	public class FlattFemAcridPlugin : BaseUnityPlugin {
		// Holds the materials after their shader swap; the shown code only appends to it.
		private static readonly List<Material> materialsWithRoRShader = new List<Material>();
		private static AssetBundle assetBundle;
		
		private void Awake() {
			// The stream is disposed once the bundle is loaded from it; the bundle itself stays in
			// assetBundle for all later LoadAsset calls.
			using (var assetStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("FlattFemAcrid.alriviaflattfemacrid")) {
				assetBundle = AssetBundle.LoadFromStream(assetStream);
			}
			
			// Skins are added only when the catalog initializes, since the body prefabs and the
			// skin table they edit come from it.
			On.RoR2.BodyCatalog.Init += BodyCatalogInit;
			ReplaceShaders();
			AddLanguageTokens();
		}
		
		private static void ReplaceShaders() {
			materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/acrid/acridBody.mat", "Hopoo Games/Deferred/Standard"));
			materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/acrid/spines.mat", "Hopoo Games/Deferred/Standard"));
			materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/acrid/acridBodyMonsoon.mat", "Hopoo Games/Deferred/Standard"));
			materialsWithRoRShader.Add(LoadMaterialWithReplacedShader("Assets/acrid/spinesMonsoon.mat", "Hopoo Games/Deferred/Standard"));
		}
		
		private static Material LoadMaterialWithReplacedShader(string materialPath, string shaderName) {
			var material = assetBundle.LoadAsset<Material>(materialPath);
			// Shader.Find looks the shader up by name among loaded shaders. The skins later load
			// these same material paths from the bundle, so they render with the swapped shader.
			material.shader = Shader.Find(shaderName);
			return material;
		}
		
		private static void AddLanguageTokens() {
			// Each name token is registered twice, once with no language given and once for
			// English, matching the NameToken values used by the two skins.
			LanguageAPI.Add("ALRIVIA_SKIN_FLATTFEMACRIDSKINDEFINITION_NAME", "Flattie");
			LanguageAPI.Add("ALRIVIA_SKIN_FLATTFEMACRIDSKINDEFINITION_NAME", "Flattie", "en");
			LanguageAPI.Add("ALRIVIA_SKIN_FLATTFEMACRIDMONSOONSKINDEFINITION_NAME", "Flattie Albino");
			LanguageAPI.Add("ALRIVIA_SKIN_FLATTFEMACRIDMONSOONSKINDEFINITION_NAME", "Flattie Albino", "en");
		}
		
		private static void BodyCatalogInit(On.RoR2.BodyCatalog.orig_Init orig) {
			// The original init must run first; otherwise FindBodyPrefab and the catalog's skin
			// table used below would not yet be filled.
			orig.Invoke();
			
			AddCrocoBodyFlattFemAcridSkinDefinitionSkin();
			AddCrocoBodyFlattFemAcridMonsoonSkinDefinitionSkin();

		}
		
		private static void AddCrocoBodyFlattFemAcridSkinDefinitionSkin() {
			var bodyName = "CrocoBody";
			var skinDefinitionName = "FlattFemAcridSkinDefinition";

			try {
				var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
				
				// Passing true includes inactive renderers, which keeps the indices stable.
				// Indices 2 and 3 are the body and spine renderers in each material and mesh pair
				// below, so they depend on the prefab's child order.
				var renderers = bodyPrefab.GetComponentsInChildren<Renderer>(true);

				var modelSkinController = bodyPrefab.GetComponentInChildren<ModelSkinController>();
				var rootObject = modelSkinController.gameObject;

				// The default skin at index 0 is the base, and this skin applies its own materials
				// and meshes over it.
				var skinDefInfo = new LoadoutAPI.SkinDefInfo {
					
					Icon = assetBundle.LoadAsset<Sprite>(@"Assets\SkinMods\FlattFemAcrid\Icons\FlattFemAcridSkinDefinitionIcon.png"),
					Name = skinDefinitionName,
					NameToken = "ALRIVIA_SKIN_FLATTFEMACRIDSKINDEFINITION_NAME",
					RootObject = rootObject,
					BaseSkins = new SkinDef[] {
					
						modelSkinController.skins[0]
					},
					UnlockableName = "",
					GameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>(),
					RendererInfos = new CharacterModel.RendererInfo[] {
						new CharacterModel.RendererInfo {
						
							// Same path as in ReplaceShaders, so this is the material whose shader
							// was swapped.
							defaultMaterial = assetBundle.LoadAsset<Material>("Assets/acrid/acridBody.mat"),
							defaultShadowCastingMode = ShadowCastingMode.On,
							ignoreOverlays = false,
							renderer = renderers[2]
						},
						new CharacterModel.RendererInfo {
						
							defaultMaterial = assetBundle.LoadAsset<Material>("Assets/acrid/spines.mat"),
							defaultShadowCastingMode = ShadowCastingMode.On,
							ignoreOverlays = false,
							renderer = renderers[3]
						}
					},
					MeshReplacements = new SkinDef.MeshReplacement[] {
						new SkinDef.MeshReplacement {
						
							mesh = assetBundle.LoadAsset<Mesh>("Assets/acrid/CrocoMeshEdit.mesh"),
							renderer = renderers[2]
						},
						new SkinDef.MeshReplacement {
						
							mesh = assetBundle.LoadAsset<Mesh>("Assets/acrid/CrocoSpineMeshModified.asset"),
							renderer = renderers[3]
						}
					},
					MinionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>(),
					ProjectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>()
				};
				
				// Array.Resize allocates a new array one longer and copies the old entries. For
				// example, 3 skins become 4 and the new skin goes to index 3. The catalog still
				// points at the old array, which is why it is replaced below.
				Array.Resize(ref modelSkinController.skins, modelSkinController.skins.Length + 1);
				modelSkinController.skins[modelSkinController.skins.Length - 1] = LoadoutAPI.CreateNewSkinDef(skinDefInfo);

				// The catalog's private skins table is read through reflection, and this body's
				// entry is set to the enlarged array so the catalog lists the new skin.
				var bodySkins = Reflection.GetFieldValue<SkinDef[][]>(typeof(BodyCatalog), "skins");
				bodySkins[BodyCatalog.FindBodyIndex(bodyPrefab)] = modelSkinController.skins;
			}
			catch (Exception e) {
				// A failure here skips only this skin and leaves the default skins in place.
				Debug.LogWarning("Failed to add \"" + skinDefinitionName + "\" skin to \"" + bodyName + "\"");
				Debug.LogError(e);
			}
		}

		// Identical to the previous method except for the Monsoon materials, icon, name and token.
		// It runs second, so its skin goes one slot after the first, for example index 4 when the
		// first took index 3.
		private static void AddCrocoBodyFlattFemAcridMonsoonSkinDefinitionSkin() {
			var bodyName = "CrocoBody";
			var skinDefinitionName = "FlattFemAcridMonsoonSkinDefinition";

			try {
				var bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
				
				var renderers = bodyPrefab.GetComponentsInChildren<Renderer>(true);

				var modelSkinController = bodyPrefab.GetComponentInChildren<ModelSkinController>();
				var rootObject = modelSkinController.gameObject;

				var skinDefInfo = new LoadoutAPI.SkinDefInfo {
					
					Icon = assetBundle.LoadAsset<Sprite>(@"Assets\SkinMods\FlattFemAcrid\Icons\FlattFemAcridMonsoonSkinDefinitionIcon.png"),
					Name = skinDefinitionName,
					NameToken = "ALRIVIA_SKIN_FLATTFEMACRIDMONSOONSKINDEFINITION_NAME",
					RootObject = rootObject,
					BaseSkins = new SkinDef[] {
					
						modelSkinController.skins[0]
					},
					UnlockableName = "",
					GameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>(),
					RendererInfos = new CharacterModel.RendererInfo[] {
						new CharacterModel.RendererInfo {
						
							defaultMaterial = assetBundle.LoadAsset<Material>("Assets/acrid/acridBodyMonsoon.mat"),
							defaultShadowCastingMode = ShadowCastingMode.On,
							ignoreOverlays = false,
							renderer = renderers[2]
						},
						new CharacterModel.RendererInfo {
						
							defaultMaterial = assetBundle.LoadAsset<Material>("Assets/acrid/spinesMonsoon.mat"),
							defaultShadowCastingMode = ShadowCastingMode.On,
							ignoreOverlays = false,
							renderer = renderers[3]
						}
					},
					MeshReplacements = new SkinDef.MeshReplacement[] {
						new SkinDef.MeshReplacement {
						
							mesh = assetBundle.LoadAsset<Mesh>("Assets/acrid/CrocoMeshEdit.mesh"),
							renderer = renderers[2]
						},
						new SkinDef.MeshReplacement {
						
							mesh = assetBundle.LoadAsset<Mesh>("Assets/acrid/CrocoSpineMeshModified.asset"),
							renderer = renderers[3]
						}
					},
					MinionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>(),
					ProjectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>()
				};
				
				Array.Resize(ref modelSkinController.skins, modelSkinController.skins.Length + 1);
				modelSkinController.skins[modelSkinController.skins.Length - 1] = LoadoutAPI.CreateNewSkinDef(skinDefInfo);

				var bodySkins = Reflection.GetFieldValue<SkinDef[][]>(typeof(BodyCatalog), "skins");
				bodySkins[BodyCatalog.FindBodyIndex(bodyPrefab)] = modelSkinController.skins;
			}
			catch (Exception e) {
				// As with the first skin, an error is logged and the other skin is unaffected.
				Debug.LogWarning("Failed to add \"" + skinDefinitionName + "\" skin to \"" + bodyName + "\"");
				Debug.LogError(e);
			}
		}
	}
}
