using UnityEngine;

namespace Host
{
    /// <summary>
    /// The project's settings that Unity would hold (tags and layers) and the registry of scene
    /// builders: each builder makes the objects, components, references and button wiring that its
    /// scene holds, with blank placeholders for art.
    /// </summary>
    public static partial class Scenes
    {
        public static readonly string[] Tags = { "Untagged", "MainCamera", "Ground", "Structure", "Enemies", "Defenses", "ProjectilePool" };

        public static void Register()
        {
            string[] layers = LayerMask.layerNames;
            layers[0] = "Default";
            layers[9] = "Enemies";
            layers[10] = "Ground";
            layers[11] = "Units";
            layers[14] = "Floor";
            layers[15] = "Selectable";
            layers[16] = "Wilderness";
            layers[17] = "WildernessHidden";
            layers[20] = "Walls";
            layers[28] = "None";

            Runtime.builders["Main Menu"] = MainMenu;
            Runtime.builders["MenuSave"] = MenuSave;
            Runtime.builders["FactionChoice"] = FactionChoice;
            Runtime.builders["Settings"] = Settings;
            Runtime.builders["Game"] = Game;
            Runtime.builders["EndGame"] = EndGame;
            Runtime.builders["ProjTest"] = ProjTest;
            Runtime.builders["FlockTest"] = FlockTest;
            Runtime.builders["GridGeneration"] = GridGeneration;
            Runtime.builders["Defenses"] = Defenses;
            Runtime.builders["SkillTree_V2"] = SkillTreeEditor;
            Runtime.builders["SkillTree"] = OldSkillTreeEditor;
        }
    }
}
