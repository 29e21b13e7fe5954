using UnityEngine;

namespace Survival.Player
{
    public class PlayerVitals : MonoBehaviour
    {
        [Header("Health")]
        public float MaxHealth = 100;
        public float currentHealth = 100;
        // Health lost of late, shown behind the health bar
        public float healthTracer = 0;

        [Header("Hunger")]
        public float MaxHunger = 100;
        public float currentHunger = 50;
    }
}
