/*
 * A selectable icon sits on a trap tile and links the placed trap to its TrapGestion. TrapCreate
 * fills the icon's references and marks it active. Update keeps the icon facing the camera and
 * checks every frame whether the trap's life has run out. Destruction, Delete and OnDestroy all
 * tear down in the same way. EMP traps are destroyed outright, while the other traps are put into
 * their Dead AI state. The tile's respawn timer is reset to 1, and both this icon and the tile
 * drop their trap reference. The stat getters serve the selection details panel, with base values
 * read from the tile and live values read from the trap's AI component.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary> Gestion de la selection des pièges et de leur destruction </summary>
public class IconSelection : MonoBehaviour, ISelectableRoom, IDeletable
{
    [SerializeField] private GameObject  visualSelection;

    private SelectId id;
    private bool activate;
    private GameObject trapInstance;
    private TrapGestion gestionInstance;

    private void Update()
    {
        // The icon is aligned with the camera's forward vector and then turned 90° on x and 180°
        // back on z, so it lies flat relative to the view.
        if (Camera.main != null) transform.forward = Camera.main.transform.forward;
        transform.eulerAngles = new Vector3(transform.eulerAngles.x + 90, transform.eulerAngles.y, transform.eulerAngles.z - 180);
        Destruction();
    }

    /// <summary>
    /// type is the tile's zero-based trap type: 0 is EMP, 1 is flamethrower and 2 is minigun. Any
    /// other value leaves id unchanged.
    /// </summary>
    public void TrapCreate(GameObject trap, TrapGestion trapGestion, int type)
    {
        trapInstance = trap;
        gestionInstance = trapGestion;
        activate = true;
        switch (type)
        {
            default:
                break;
            case 0:
                id = SelectId.EMPTrap;
                break;
            case 1:
                id = SelectId.FlamethrowerTrap;
                break;
            case 2:
                id = SelectId.MinigunTrap;
                break;
        }
    }


    /// <summary>
    /// If the icon is destroyed while a trap is still linked, the trap is torn down too, so it is
    /// not left without its icon.
    /// </summary>
    private void OnDestroy()
    {
        if(trapInstance != null)
        {
            if (id != SelectId.EMPTrap)
            {
                trapInstance.GetComponent<TrapAI>().StateMachine = EntityAI.State.Dead;
            }
            else
            {
                Destroy(trapInstance);
            }
            gestionInstance.TimerSpawn = 1;
            trapInstance = null;
            gestionInstance.SetInstanceNull();
            activate = false;
        }
    }


    /// <summary>
    /// GetStatTrapInstance returns 0 when trapInstance is null. So once the trap is cleared, this
    /// sets activate to false every frame, and the teardown inside the null check runs only once.
    /// </summary>
    public void Destruction()
    {
        if(GetStatTrapInstance("life") <= 0)
        {
            if (trapInstance != null)
            {
                if (id != SelectId.EMPTrap)
                {
                    trapInstance.GetComponent<TrapAI>().StateMachine = EntityAI.State.Dead;
                }
                else
                {
                    Destroy(trapInstance);
                }
                gestionInstance.TimerSpawn = 1;
                trapInstance = null;
                gestionInstance.SetInstanceNull();
            }
            activate = false;
        }
    }


    /// <summary>
    /// The player-driven removal. It relies on activate only being true while trapInstance is set
    /// by TrapCreate.
    /// </summary>
    public void Delete()
    {
        if (activate)
        {
            if (id != SelectId.EMPTrap)
            {
                trapInstance.GetComponent<TrapAI>().StateMachine = EntityAI.State.Dead;
            }
            else
            {
                Destroy(trapInstance);
            }
            gestionInstance.TimerSpawn = 1;
            trapInstance = null;
            gestionInstance.SetInstanceNull();
            activate = false;
        }
    }

    public bool GetActivate()
    {
        return activate;
    }

    /// <summary>
    /// Select and Deselect do nothing for an empty tile, so no highlight appears without a trap.
    /// </summary>
    public void Select()
    {
        if (activate)
        {
            visualSelection.SetActive(true);
        }
    }


    public void Deselect()
    {
        if (activate)
        {
            visualSelection.SetActive(false);
        }
    }

    public SelectId GetId()
    {
        return id;
    }

    /// <summary> Envoyer au DetailsSelected les stats de l'unite </summary>
    public float GetStatTrap(string statId)
    {
        return gestionInstance.GetTrapStat(statId);
    }

    public string GetTrapName()
    {
        return trapInstance.name;
    }

    /// <summary> Envoyer au DetailsSelected les stats de l'unité (dont les valeurs changent selon, par ex, la vie) </summary>
    public float GetStatTrapInstance(string statId)
    {
        if (trapInstance != null)
        {
            if (statId == "cooldown" || statId == "cooldownMax" || statId == "life")
            {
                switch (id)
                {
                    case SelectId.EMPTrap:
                        return trapInstance.GetComponent<EmpAI>().GetEvolutiveValue(statId);
                    case SelectId.FlamethrowerTrap:
                        return trapInstance.GetComponent<FlameThrowerAI>().GetEvolutiveValue(statId);
                    case SelectId.MinigunTrap:
                        return trapInstance.GetComponent<MinigunAI>().GetEvolutiveValue(statId);
                    default:
                        return 0;
                }
            }
            switch (id)
            {
                case SelectId.EMPTrap:
                    return trapInstance.GetComponent<EmpAI>().GetTrapStat(statId);
                case SelectId.FlamethrowerTrap:
                    return trapInstance.GetComponent<FlameThrowerAI>().GetTrapStat(statId);
                case SelectId.MinigunTrap:
                    return trapInstance.GetComponent<MinigunAI>().GetTrapStat(statId);
                default:
                    return 0;
            }
        }
        return 0;
    }

}
