using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        private static GameObject editorTree, oldSkill, oldSelection;

        #region Skill tree editor

        /// <summary>"SkillTree_V2", the skill tree editor: the manager loads SkillTreeBase.txt into one
        /// hidden tree per entity (its child 0 is the trees' camera); C shows its entity's tree, S writes
        /// it into the file, R resets its states; the edit button toggles edit mode.</summary>
        private static void SkillTreeEditor()
        {
            if (editorTree == null) editorTree = Make.Prefab(() => SkillTreePrefab(EditorSkill));
            Events();
            Make.Add<ValueManager>(Make.Obj("ValueManager"), ("values", new[] { 500, 500 }));
            GameObject go = Make.Obj("SkillTreeManager");
            CamMovement_V2 movement = SkillTreeCamera(go);
            SkillTreeManager_V2 manager = go.AddComponent<SkillTreeManager_V2>();
            Button edit = Make.Button("EditMode", UiCanvas().transform, manager.SetEditMod, "Edit");
            Make.Set(manager, "treePrefab", editorTree);
            Make.Set(manager, "entityName", "Soldier");
            Make.Set(manager, "cam", movement);
            Make.Set(manager, "editButtonI", edit.GetComponent<Image>());
            Make.Set(manager, "editT", edit.gameObject);
        }

        /// <summary>The Game's skill with the editor's buttons: Add (a child skill) and Link (the next
        /// skill whose icon is clicked becomes a requirement).</summary>
        private static GameObject EditorSkill(GameObject link)
        {
            GameObject skill = Skill(link);
            Skill_V2 script = skill.GetComponent<Skill_V2>();
            Make.Button("Add", skill.transform, script.AddSkill, "+");
            Make.Button("Link", skill.transform, script.SetAddingRequirement, "Link");
            return skill;
        }

        #endregion

        #region Old skill tree editor

        /// <summary>"SkillTree", the old skill tree editor: the manager's `create` switch loads
        /// Test_Skills.txt into "Tree" and lays it out, its `clear` switch saves it back and clears it.
        /// Its camera looks along +z at the tree's plane, pans by drag, zooms by the wheel and opens the
        /// description of the skill clicked.</summary>
        private static void OldSkillTreeEditor()
        {
            if (oldSkill == null)
            {
                oldSkill = Make.Prefab(OldSkill);
                oldSelection = Make.Prefab(() => { GameObject selection = Make.Ui("Selection", null); selection.AddComponent<Image>(); selection.AddComponent<SelectionUpdate>(); return selection; });
            }
            GameObject go = Make.Obj("SkillTreeManager");
            go.AddComponent<SkillTreeManager>();
            GameObject camera = Make.Obj("SkillTreeCamera", go.transform);
            camera.transform.position = new Vector3(0, 0, -1000);
            Camera cam = camera.AddComponent<Camera>();
            cam.facesForward = true;
            Make.Add<CamMovement>(camera, ("selectionPrefab", oldSelection), ("selectionMaterial", Materials("Selection", 2)));
            GameObject canvas = UiCanvas();
            canvas.transform.SetParent(camera.transform, false);
            GameObject panel = Make.Ui("DescriptionPanel", canvas.transform);
            Make.Add<DescriptionPanel>(panel, ("title", Make.Text("Title", panel.transform)), ("description", Make.Text("Description", panel.transform)),
                ("price", Make.Text("Price", panel.transform)));
            Make.Ui("Background", camera.transform).SetActive(false);

            GameObject treeUi = Make.Ui("TreeUI", go.transform);
            treeUi.AddComponent<LoadSkills>();
            Make.Add<SkillTree>(Make.Ui("Tree", treeUi.transform), ("cam", cam), ("skillPrefab", oldSkill));
        }

        /// <summary>A skill of the old tree: its link to its requirement (line, fill), gear, base (two
        /// gauge halves, the button with its sprite), the buttons that add a skill before or after its
        /// children, the box the camera's ray meets and the gear's particles.</summary>
        private static GameObject OldSkill()
        {
            GameObject go = Make.Ui("Skill", null);
            go.AddComponent<BoxCollider>().size = new Vector3(100, 100, 10);
            go.AddComponent<ParticleSystem>();
            GameObject link = Make.Ui("Link", go.transform);
            Make.Ui("Line", link.transform).AddComponent<Image>();
            Make.Ui("Fill", link.transform).AddComponent<Image>();
            Make.Ui("Gear", go.transform);
            GameObject skillBase = Make.Ui("Base", go.transform);
            Make.Ui("Gauge_1", skillBase.transform).AddComponent<Image>();
            Make.Ui("Gauge_2", skillBase.transform).AddComponent<Image>();
            GameObject button = Make.Ui("Button", skillBase.transform);
            button.AddComponent<Image>();
            global::Skill skill = Make.Add<global::Skill>(go, ("link", link), ("spriteT", Make.Ui("Sprite", button.transform).AddComponent<Image>()));
            Make.Button("AddBefore", go.transform, skill.AddBefore, "+");
            Make.Button("AddAfter", go.transform, skill.AddAfter, "+");
            return go;
        }

        // Unity's inspector keeps these buttons' calls with their argument; here each is a call closed
        // over the skill, so the copies' buttons call their own skill.
        private static void AddBefore(this global::Skill skill) { skill.AddSkill(-1); }
        private static void AddAfter(this global::Skill skill) { skill.AddSkill(1); }

        #endregion
    }
}
