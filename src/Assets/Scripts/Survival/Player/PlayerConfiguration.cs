using UnityEngine;

namespace Survival.Player
{
    public class PlayerConfiguration : MonoBehaviour
    {
        /// <summary>
        /// The player's settings; the third is the frame rate cap
        /// </summary>
        public Setting[] Configuration =
        {
            new Setting { name = "Mouse Sensitivity", value = 1 },
            new Setting { name = "Volume", value = 1 },
            new Setting { name = "FPS Locked", value = 60 }
        };

        [System.Serializable]
        public class Setting
        {
            public string name;
            public float value;
        }
    }
}
