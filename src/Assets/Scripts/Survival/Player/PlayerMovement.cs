/*
 * Drives the locally owned player, and remote copies return early from every Unity callback.
 * Update applies mouse look and jumping, and FixedUpdate moves the body along its own axes. Yaw
 * turns the body, while pitch and yaw together turn the camera's parent. Any collision marks the
 * camera's jump animation as finished.
 */
using UnityEngine;

namespace Survival.Player
{
    public class PlayerMovement : Photon.MonoBehaviour
    {
        Rigidbody Rigidbody;

        public Camera MainCamera;

        private readonly float JumpForce = 3f;

        float yaw = 0.0f;
        float pitch = 0.0f;
        public float MouseSensitivity = 1f;

        private readonly float CameraRotationLimit = 65;

        private readonly float R_MaxSpeed = 2;
        private readonly float R_MaxSpeedMultiplier = 1.5f;
        /// <summary>
        /// Base speed is 2 units per second, or 3 while the sprint key is held.
        /// </summary>
        private float MaxSpeed { get { return R_MaxSpeed * (InputSystem.SprintKeyHeld() ? R_MaxSpeedMultiplier : 1); } }

        void Start()
        {
            if (!photonView.isMine)
                return;
            // Only the owner caches the Rigidbody and enables its camera, so remote copies never
            // render from theirs.
            Rigidbody = GetComponent<Rigidbody>();
            MainCamera.gameObject.SetActive(true);
        }

        void Update()
        {
            if (!photonView.isMine)
                return;
            PlayerCameraRotation();
        }

        void FixedUpdate()
        {
            if (!photonView.isMine)
                return;
            GlobalMovement();
        }

        void GlobalMovement()
        {
            if (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0)
            {
                if (!GetComponent<PlayerState>().IsLocked)
                {
                    // Translate works in local space, so input follows the facing set by yaw. Full
                    // forward sprint over a 0.02 s step moves 0.06 units.
                    transform.Translate(new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")) * Time.deltaTime * MaxSpeed);
                }
            }
        }

        public bool IsGrounded()
        {
            RaycastHit Hit;
            // Casts 0.45 units down from the centre of the first child collider's bounds, and
            // counts as grounded only if that ray hits something.
            if (Physics.Raycast(GetComponentInChildren<Collider>().bounds.center, -Vector3.up, out Hit, 0.45f))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void PlayerCameraRotation()
        {
            if (GetComponent<PlayerState>().IsLocked)
            {
                return;
            }
            yaw += MouseSensitivity * InputSystem.HorizontalMouse();
            pitch -= MouseSensitivity * InputSystem.VerticalMouse();

            // Limits looking up and down to 65 degrees each way.
            pitch = Mathf.Clamp(pitch, -CameraRotationLimit, CameraRotationLimit);

            transform.eulerAngles = new Vector3(0, yaw, 0);
            MainCamera.transform.parent.eulerAngles = new Vector3(pitch, yaw, 0);

            if (InputSystem.JumpKeyPressed() && IsGrounded())
            {
                Rigidbody.AddForce(Vector3.up * JumpForce, ForceMode.Impulse);
                StartCoroutine(MainCamera.GetComponentInParent<CameraAnimations>().IsJump(GetComponentInChildren<Collider>()));
            }
        }

        private void OnLanded()
        {
            MainCamera.GetComponentInParent<CameraAnimations>().m_HasFinishedJump = true;
        }

        void OnCollisionEnter(Collision collision)
        {
            OnLanded();
        }
    }
}
