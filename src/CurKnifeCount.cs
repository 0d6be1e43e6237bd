/*
 * Shows one inventory count from CharParameters_Kostil.inst in the attached UI Text and polls it
 * every frame. The type string picks which counter is shown; a type that matches no branch leaves
 * the text unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurKnifeCount : MonoBehaviour 
{
    Text txt;
    public string type = "knife";

	/// <summary>
	/// Runs every frame, so the label follows inventory changes without any event.
	/// </summary>
	void Update () 
    {
        if (type == "knife")
        {
            // Prepending an empty string turns the number into its decimal text.
            GetComponent<Text>().text = string.Empty + CharParameters_Kostil.inst.InventarKnife;
        }
        else if (type == "gun")
        {
            GetComponent<Text>().text = string.Empty + CharParameters_Kostil.inst.InventarPatronsPistol;
        }
        else if (type == "shotgun")
        {
            GetComponent<Text>().text = string.Empty + CharParameters_Kostil.inst.InventarPatronsShotgun;
        }
        else if (type == "ak47")
        {
            GetComponent<Text>().text = string.Empty + CharParameters_Kostil.inst.InventarPatronsVintovka;
        }
        else if (type == "rpg")
        {
            GetComponent<Text>().text = string.Empty + CharParameters_Kostil.inst.InventarPatronsRockets;
        }
        else if (type == "ammo_armor")
        {
            GetComponent<Text>().text = string.Empty + CharParameters_Kostil.inst.InventarArmor;
        }
        else if (type == "aid")
        {
            GetComponent<Text>().text = string.Empty + CharParameters_Kostil.inst.InventarAids;
        }
        else if (type == "energetic")
        {
            GetComponent<Text>().text = string.Empty + CharParameters_Kostil.inst.InventarEnergetics;
        }
        else if (type == "grenades")
        {
            GetComponent<Text>().text = string.Empty + CharParameters_Kostil.inst.InventarGrenades;
        }
        else if (type == "molotov")
        {
            GetComponent<Text>().text = string.Empty + CharParameters_Kostil.inst.InventarMolotov;
        }
    }
}
