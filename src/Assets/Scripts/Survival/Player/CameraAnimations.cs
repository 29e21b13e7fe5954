using System.Collections;
using UnityEngine;

namespace Survival.Player
{
    public class CameraAnimations : MonoBehaviour
    {
        [HideInInspector] public bool m_HasFinishedJump = true;

        /// <summary>
        /// Plays the camera's jump animation until the player lands
        /// </summary>
        /// <param name="PlayerCollider">The collider of the jumping player</param>
        public IEnumerator IsJump(Collider PlayerCollider)
        {
            m_HasFinishedJump = false;
            GetComponent<Animation>().Play("Camera_Jump");

            yield return new WaitUntil(() => m_HasFinishedJump);

            GetComponent<Animation>().Stop();
        }
    }
}
