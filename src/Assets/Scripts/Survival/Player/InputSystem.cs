/*
 * Polls Unity's legacy Input for sprint, mouse look, jump, cancel and inventory keys; held checks
 * are true every frame the key is down, pressed checks only on its first frame.
 */
using UnityEngine;

namespace Survival.Player
{
    public static class InputSystem
    {
        public static bool SprintKeyHeld() => Input.GetKey(KeyCode.LeftShift);

        public static float HorizontalMouse() => Input.GetAxis("Mouse X");

        public static float VerticalMouse() => Input.GetAxis("Mouse Y");

        public static bool JumpKeyPressed() => Input.GetButtonDown("Jump");

        public static bool CancelKeyPressed() => Input.GetKeyDown(KeyCode.Escape);

        public static bool InventoryKeyPressed() => Input.GetKeyDown(KeyCode.I);
    }
}
