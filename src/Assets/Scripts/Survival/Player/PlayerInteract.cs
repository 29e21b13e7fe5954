/*
 * Lets the locally owned player trigger objects with the Interact button. A ray from the main
 * camera through the mouse, up to 100 units long, hands any Interactable it hits this player, and
 * the Interactable then applies its own range check.
 */
using UnityEngine;

namespace Survival.Player
{
    public class PlayerInteract : Photon.MonoBehaviour
    {
        private void AttemptInteract()
        {
            if (Input.GetButtonDown("Interact"))
            {
                // Raycast.
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out RaycastHit hit, 100f))
                {
                    // If succeeded then
                    Interactable interactable = hit.collider.GetComponent<Interactable>();
                    if (interactable != null)
                    {
                        interactable.OnInteract(GetComponent<PlayerBase>());
                    }
                }
            }
        }

        void Update()
        {
            if (!GetComponent<PlayerBase>().View.isMine)
            {
                return;
            }

            AttemptInteract();
        }
    }
}
