/*
 * Camera rig that keeps this object behind a target at a set distance and height, easing toward
 * the target's yaw and height and always looking at it.
 */
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class SmoothFollow : MonoBehaviour
    {
        [SerializeField]
        private Transform target;
        [SerializeField]
        private float rotationDamping;
        [SerializeField]
        private float heightDamping;
        [SerializeField]
        private float distance = 10f;
        [SerializeField]
        private float height = 5f;

        private void Start()
        {
        }

        private void LateUpdate()
        {
            if (!target)
            {
                return;
            }
            var wantedRotationAngle = target.eulerAngles.y;
            var wantedHeight = target.position.y + height;
            var currentRotationAngle = transform.eulerAngles.y;
            var currentHeight = transform.position.y;
            // The damping values scale per-second easing; at their default of 0 the yaw and height
            // never change.
            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);
            var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
            // Places the object distance units behind the target along the eased yaw, then
            // replaces its height with the eased height.
            transform.position = target.position;
            transform.position -= currentRotation * Vector3.forward * distance;
            transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
            transform.LookAt(target);
        }
    }
}
