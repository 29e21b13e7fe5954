using UnityEngine;

namespace Survival.Player
{
    public class PlayerState : MonoBehaviour
    {
        /// <summary>
        /// True while a menu holds the player
        /// </summary>
        public bool IsLocked { get; private set; }

        /// <summary>
        /// Shows and frees the cursor and holds the player while a menu is open, else hides and locks it and frees the player
        /// </summary>
        /// <param name="MenuOpen">True if a menu is open</param>
        public void SetCursor(bool MenuOpen)
        {
            Cursor.visible = MenuOpen;
            Cursor.lockState = MenuOpen ? CursorLockMode.None : CursorLockMode.Locked;
            IsLocked = MenuOpen;
        }
    }
}
