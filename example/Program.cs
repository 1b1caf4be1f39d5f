/*
 * Runs the plug-in's startup outside the game and prints what it does to Acrid's skins. It builds
 * a CrocoBody prefab with four renderers and one default skin, then lets the body catalog gather
 * that prefab's skins. It then prints each skin's name text, its icon, and the material and mesh
 * it sets for each renderer index.
 */
using System;
using FlattFemAcrid;
using RoR2;
using UnityEngine;

// BepInEx's part: start the plug-in.
new GameObject("BepInEx").AddComponent<FlattFemAcridPlugin>();

// The game's part: Acrid's body prefab, handed to the body catalog.
var body = new GameObject("CrocoBody");
// Four renderers give indexes 0 to 3, which the printout below uses to say which renderer a skin
// changes.
for (var i = 0; i < 4; i++) {
	body.AddComponent<Renderer>();
}
body.AddComponent<ModelSkinController>().skins = new[] {
	new SkinDef { name = "skinCrocoDefault", nameToken = "CROCO_SKIN_DEFAULT_NAME", rendererInfos = new CharacterModel.RendererInfo[0], meshReplacements = new SkinDef.MeshReplacement[0] }
};
BodyCatalog.SetBodyPrefabs(new[] { body });
// Init must come after SetBodyPrefabs and after the plug-in has started, because the catalog reads
// the prefabs' skins at this point and runs any registered Init hooks around that step.
BodyCatalog.Init();

// The loadout screen's part: CrocoBody's skins.
var renderers = body.GetComponentsInChildren<Renderer>(true);
foreach (var skin in BodyCatalog.GetBodySkins(BodyCatalog.FindBodyIndex(body))) {
	Console.WriteLine(skin.name + ": \"" + Language.GetString(skin.nameToken, "en") + "\", icon " + skin.icon?.name);
	foreach (var info in skin.rendererInfos) {
		// Array.IndexOf gives -1 for a renderer that is not one of this body's.
		Console.WriteLine("\trenderer " + Array.IndexOf(renderers, info.renderer) + ": material " + info.defaultMaterial.name + " (" + info.defaultMaterial.shader.name + ")");
	}
	foreach (var replacement in skin.meshReplacements) {
		Console.WriteLine("\trenderer " + Array.IndexOf(renderers, replacement.renderer) + ": mesh " + replacement.mesh.name);
	}
}
