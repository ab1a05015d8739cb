/*
 * Moves a background layer by a scaled share of the main camera's travel since Start, which gives
 * a parallax effect. Start records the camera and layer positions. LateUpdate, which runs after
 * every Update, then sets the layer to its start position plus the camera's displacement times
 * multiplierX and multiplierY, and leaves z unchanged.
 */
using UnityEngine;
using ObmeRix.ProCamera;

namespace ObmeRix
{
    /// <summary>
    /// For parallax background
    /// </summary>
    public class ParallaxLayer : MonoBehaviour
    {
        [SerializeField]
        private float multiplierX;

        [SerializeField]
        private float multiplierY;

        private Transform cameraTransform;
        private Vector3 startCameraPos;
        private Vector3 startPos;

        void Start()
        {
            // If no camera exists at Start, startCameraPos stays at the zero vector, so later
            // offsets are measured from the world origin.
            if (XMainCamera.Instance != null && XMainCamera.Instance.transform != null)
            {
                startCameraPos = XMainCamera.Instance.transform.position;
            }
            startPos = transform.position;
        }

        void LateUpdate()
        {
            if (XMainCamera.Instance != null && XMainCamera.Instance.transform != null)
            {
                Vector3 pos = startPos;
                // Example: multiplierX 0.5 with the camera moved 10 units right puts the layer 5
                // units right of its start; 1 moves it with the camera, 0 leaves it fixed in the
                // world.
                pos += new Vector3(multiplierX * (XMainCamera.Instance.transform.position.x - startCameraPos.x), multiplierY * (XMainCamera.Instance.transform.position.y - startCameraPos.y), 0);
                transform.position = pos;
            }
        }
    }
}
