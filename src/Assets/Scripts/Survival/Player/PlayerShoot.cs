using UnityEngine;

namespace Survival.Player
{
    public class PlayerShoot : MonoBehaviour
    {
        /// <summary>
        /// The drawn weapon, or null
        /// </summary>
        [HideInInspector] public Weapon CurrentWeapon;
    }
}
