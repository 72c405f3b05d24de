/*
 * Keeps four volume rows in step with SoundsManager. Each row is a parent named after a VCAType
 * member, holding a slider as child 0, a percent input field as child 1 and an animated element as
 * child 2. Start fills the sliders with the stored volumes and the fields with their rounded
 * percents. ChangeVolumes, wired to the UI, copies the changed control's value into its twin and
 * into SoundsManager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChangeVolume : MonoBehaviour
{
    [SerializeField]
    private GameObject globalSlider;

    [SerializeField]
    private GameObject BGMSlider;

    [SerializeField]
    private GameObject VFXSlider;

    [SerializeField]
    private GameObject SFXSlider;

    [SerializeField]
    private GameObject GlobalInput;

    [SerializeField]
    private GameObject BGMInput;

    [SerializeField]
    private GameObject VFXInput;

    [SerializeField]
    private GameObject SFXInput;

    private string effectName;

    void Start()
    {
        globalSlider.GetComponent<Slider>().value = SoundsManager.GetVolume(VCAType.Global);
        BGMSlider.GetComponent<Slider>().value = SoundsManager.GetVolume(VCAType.BGM);
        VFXSlider.GetComponent<Slider>().value = SoundsManager.GetVolume(VCAType.VFX);
        SFXSlider.GetComponent<Slider>().value = SoundsManager.GetVolume(VCAType.SFX);

        // Volumes run from 0 to 1 and show as whole percents, so 0.756 becomes "76".
        GlobalInput.GetComponent<TMP_InputField>().text = Mathf.RoundToInt(globalSlider.GetComponent<Slider>().value * 100).ToString();
        BGMInput.GetComponent<TMP_InputField>().text = Mathf.RoundToInt(BGMSlider.GetComponent<Slider>().value * 100).ToString();
        VFXInput.GetComponent<TMP_InputField>().text = Mathf.RoundToInt(VFXSlider.GetComponent<Slider>().value * 100).ToString();
        SFXInput.GetComponent<TMP_InputField>().text = Mathf.RoundToInt(SFXSlider.GetComponent<Slider>().value * 100).ToString();

        effectName = string.Empty;
    }

    /// <summary>
    /// index 0 means the slider moved and index 1 means the field was edited; the row is found from
    /// the currently selected control.
    /// </summary>
    public void ChangeVolumes(int index)
    {
        GameObject selectedControl = EventSystem.current.currentSelectedGameObject;

        // With nothing selected, or with a Button selected, nothing changes.
        if(selectedControl != null && selectedControl.GetComponent<Button>() == null)
        {
            effectName = selectedControl.name;

            // The row parent's name must match a VCAType member exactly, since Enum.Parse throws
            // otherwise.
            VCAType vcaType = (VCAType)System.Enum.Parse(typeof(VCAType), selectedControl.transform.parent.transform.name);

            // Only the four slider names fire an animation trigger; edits from an input field go
            // straight to the sync below.
            switch (effectName)
            {
                case "GlobalSlider":
                    selectedControl.transform.parent.GetChild(2).GetComponent<Animator>().SetTrigger("GlobalChanging");
                    break;

                case "BGMSlider":
                    selectedControl.transform.parent.GetChild(2).GetComponent<Animator>().SetTrigger("BGMChanging");
                    break;

                case "VFXSlider":
                    selectedControl.transform.parent.GetChild(2).GetComponent<Animator>().SetTrigger("VFXChanging");
                    break;

                case "SFXSlider":
                    selectedControl.transform.parent.GetChild(2).GetComponent<Animator>().SetTrigger("SFXChanging");
                    break;
            }

            switch (index)
            {
                // Slider to Input Field --> Cas ABA
                case 0:
                    // Slider value goes to the field and to SoundsManager, so 0.4 shows "40" and
                    // sets a volume of 0.4.
                    selectedControl.transform.parent.GetChild(1).GetComponent<TMP_InputField>().text = Mathf.RoundToInt(selectedControl.transform.parent.GetChild(0).GetComponent<Slider>().value * 100).ToString();
                    SoundsManager.SetVolume(vcaType, selectedControl.transform.parent.GetChild(0).GetComponent<Slider>().value);
                    break;

                // Input Field to Slider --> Cas BAB
                case 1:
                    // The typed percent is divided by 100, e.g. "75" becomes 0.75; text that is
                    // not a number puts the slider's value back in the field.
                    if (!float.TryParse(selectedControl.transform.parent.GetChild(1).GetComponent<TMP_InputField>().text, out _)) goto case 0;
                    selectedControl.transform.parent.GetChild(0).GetComponent<Slider>().value = float.Parse(selectedControl.transform.parent.GetChild(1).GetComponent<TMP_InputField>().text) / 100;
                    // SoundsManager gets the parsed number itself, not the slider's value after it
                    // is set.
                    SoundsManager.SetVolume(vcaType, float.Parse(selectedControl.transform.parent.GetChild(1).GetComponent<TMP_InputField>().text) / 100);
                    break;
            }
        }
    }
}
