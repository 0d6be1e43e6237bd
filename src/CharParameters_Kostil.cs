using UnityEngine;

/// <summary>
/// The player's inventory counts.
/// </summary>
public class CharParameters_Kostil : MonoBehaviour
{
    public static CharParameters_Kostil inst;

    public int InventarKnife;
    public int InventarAk47;
    public int InventarDEgal;
    public int InventarRPG;
    public int InventarShotgun;
    public int InventarPatronsPistol;
    public int InventarPatronsShotgun;
    public int InventarPatronsVintovka;
    public int InventarPatronsRockets;
    public int InventarArmor;
    public int InventarAids;
    public int InventarEnergetics;
    public int InventarGrenades;
    public int InventarMolotov;

    void Awake()
    {
        inst = this;
    }
}
