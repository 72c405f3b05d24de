using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        #region Selection panel

        /// <summary>The selection panel SelectManager opens: a page per kind (the units by name, the
        /// rooms and traps by their SelectId), the unit's details and the trap's.</summary>
        private static void SelectionPanel(GameObject hud, SelectManager manager)
        {
            GameObject panel = Make.Ui("SelectionPanel", hud.transform);
            List<GameObject> pages = new List<GameObject>();
            List<string> names = new List<string> { "Worker", "Soldier", "Healer", "Mecha" };
            names.AddRange(System.Enum.GetNames(typeof(SelectId)));
            foreach (string name in names)
            {
                GameObject page = Make.Ui(name, panel.transform);
                Make.Text("Title", page.transform, name);
                pages.Add(page);
            }

            GameObject unit = Make.Ui("UnitDetails", panel.transform);
            UnitSelectUI unitUI = Make.Add<UnitSelectUI>(unit, ("healthBar", Jauge(unit.transform)), ("textUi", StatTexts(unit.transform)));
            GameObject trap = Make.Ui("TrapDetails", panel.transform);
            // Tower reads the icon at the trap kind plus 0, 2, 4 or 6 by faction: up to index 8.
            Sprite[] icons = new Sprite[9];
            for (int i = 0; i < icons.Length; i++) icons[i] = Make.Sprite("TrapIcon_" + i);
            Tower tower = Make.Add<Tower>(trap, ("sprites", icons), ("icon", Make.Ui("Icon", trap.transform).AddComponent<Image>()),
                ("jaugeUi", Jauge(trap.transform)), ("textUi", StatTexts(trap.transform)));

            Make.Set(manager, "selectionPanel", panel);
            Make.Set(manager, "pages", pages.ToArray());
            Make.Set(manager, "unitUI", unitUI);
            Make.Set(manager, "trapUI", tower);
            unit.SetActive(false);
            trap.SetActive(false);
            panel.SetActive(false);
        }

        /// <summary>A life gauge: its slider.</summary>
        private static JaugeSlider Jauge(Transform parent)
        {
            GameObject go = Make.Ui("Life", parent);
            JaugeSlider jauge = go.AddComponent<JaugeSlider>();
            jauge.slider = go.AddComponent<Slider>();
            return jauge;
        }

        /// <summary>The damage, range and cooldown texts.</summary>
        private static TextMeshProUGUI[] StatTexts(Transform parent)
        {
            return new[] { Make.Text("Damage", parent), Make.Text("Range", parent), Make.Text("Cooldown", parent) };
        }

        #endregion

        /// <summary>The tutorial's dialog box, clear until a dialog fades it in: the speaker's name
        /// and the text, eighty characters to a page.</summary>
        private static void DialogBox(GameObject hud)
        {
            GameObject box = Make.Ui("DialogBox", hud.transform);
            box.AddComponent<Image>().color = new Color(1, 1, 1, 0);
            TextMeshProUGUI text = Make.Text("DialogText", box.transform);
            text.charactersPerPage = 80;
            text.alpha = 0;
            GameObject name = Make.Ui("DialogNameBox", box.transform);
            name.AddComponent<Image>().color = new Color(1, 1, 1, 0);
            Make.Text("DialogName", name.transform, "Operator").alpha = 0;
        }
    }
}
