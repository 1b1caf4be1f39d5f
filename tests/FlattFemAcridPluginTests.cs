/*
 * Checks the plug-in against the stubbed game. The static constructor starts the plug-in, and each
 * catalog test builds body prefabs, runs BodyCatalog.Init and inspects the skins. The tests check
 * three things: CrocoBody gains two skins after its default one, both skin names resolve in any
 * language, and a catalog without CrocoBody keeps its skins and prints a warning. BodyCatalog's
 * state is static and shared, so each test that reads it sets its own prefabs first.
 */
using System;
using System.IO;
using System.Linq;
using RoR2;
using UnityEngine;
using Xunit;

namespace FlattFemAcrid.Tests {
	public class FlattFemAcridPluginTests {
		/// <summary>
		/// A static constructor runs once, before this class is first used, so the plug-in starts
		/// only once whichever test runs first.
		/// </summary>
		static FlattFemAcridPluginTests() {
			new GameObject("BepInEx").AddComponent<FlattFemAcridPlugin>();
		}

		private static GameObject Body(string name, SkinDef defaultSkin) {
			var body = new GameObject(name);
			for (var i = 0; i < 4; i++) {
				body.AddComponent<Renderer>();
			}
			body.AddComponent<ModelSkinController>().skins = new[] { defaultSkin };
			return body;
		}

		[Fact]
		public void AddsBothSkinsToCrocoBody() {
			var defaultSkin = new SkinDef { name = "skinCrocoDefault" };
			var body = Body("CrocoBody", defaultSkin);
			BodyCatalog.SetBodyPrefabs(new[] { Body("CommandoBody", new SkinDef()), body });
			BodyCatalog.Init();

			var skins = BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex(body));
			Assert.Equal(new[] { "skinCrocoDefault", "FlattFemAcridSkinDefinition", "FlattFemAcridMonsoonSkinDefinition" }, skins.Select(skin => skin.name));
			// Assert.Same requires the body's own controller to hold the very array the catalog
			// returns, not an equal copy.
			Assert.Same(skins, body.GetComponentInChildren<ModelSkinController>().skins);
			var renderers = body.GetComponentsInChildren<Renderer>(true);
			// The plain skin uses an empty variant and the other uses "Monsoon", so for the second
			// skin the expected token is ALRIVIA_SKIN_FLATTFEMACRIDMONSOONSKINDEFINITION_NAME.
			foreach (var (skin, variant) in new[] { (skins[1], ""), (skins[2], "Monsoon") }) {
				Assert.Equal("ALRIVIA_SKIN_FLATTFEMACRID" + variant.ToUpper() + "SKINDEFINITION_NAME", skin.nameToken);
				Assert.Equal(@"Assets\SkinMods\FlattFemAcrid\Icons\FlattFemAcrid" + variant + "SkinDefinitionIcon.png", skin.icon.name);
				Assert.Equal(new[] { defaultSkin }, skin.baseSkins);
				Assert.Equal(new[] { "2 Assets/acrid/acridBody" + variant + ".mat Hopoo Games/Deferred/Standard", "3 Assets/acrid/spines" + variant + ".mat Hopoo Games/Deferred/Standard" }, skin.rendererInfos.Select(info => Array.IndexOf(renderers, info.renderer) + " " + info.defaultMaterial.name + " " + info.defaultMaterial.shader.name));
				Assert.Equal(new[] { "2 Assets/acrid/CrocoMeshEdit.mesh", "3 Assets/acrid/CrocoSpineMeshModified.asset" }, skin.meshReplacements.Select(replacement => Array.IndexOf(renderers, replacement.renderer) + " " + replacement.mesh.name));
			}
		}

		[Fact]
		public void NamesTheSkinsInEveryLanguage() {
			foreach (var language in new[] { "en", "fr" }) {
				Assert.Equal("Flattie", Language.GetString("ALRIVIA_SKIN_FLATTFEMACRIDSKINDEFINITION_NAME", language));
				Assert.Equal("Flattie Albino", Language.GetString("ALRIVIA_SKIN_FLATTFEMACRIDMONSOONSKINDEFINITION_NAME", language));
			}
		}

		[Fact]
		public void CatalogWithoutCrocoBodyKeepsItsSkinsAndWarns() {
			var console = new StringWriter();
			// Capturing console output lets the test read the warning, since the stubbed Debug
			// writes its messages there.
			Console.SetOut(console);
			var defaultSkin = new SkinDef();
			BodyCatalog.SetBodyPrefabs(new[] { Body("CommandoBody", defaultSkin) });
			BodyCatalog.Init();

			Assert.Equal(new[] { defaultSkin }, BodyCatalog.GetBodySkins(0));
			Assert.Contains("Failed to add \"FlattFemAcridSkinDefinition\" skin to \"CrocoBody\"", console.ToString());
		}
	}
}
