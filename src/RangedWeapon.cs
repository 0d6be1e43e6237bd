/// <summary>
/// A weapon that fires along a ray instead of striking within reach.
/// </summary>
public class RangedWeapon : Weapon
{
}
