// Stands in for ProCamera2D (Luis Pedro Fonseca): Com.LuisPedroFonseca.ProCamera2D.BasePC2D, the base of its extensions,
// which work on the scene's ProCamera2D.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public abstract class BasePC2D : MonoBehaviour
    {
        public ProCamera2D ProCamera2D;

        // The camera this extension works on: the one set, else the one of the scene.
        internal ProCamera2D FindProCamera2D()
        {
            if (ProCamera2D == null)
            {
                ProCamera2D = ProCamera2D.Instance != null ? ProCamera2D.Instance : FindObjectOfType<ProCamera2D>();
            }
            return ProCamera2D;
        }
    }
}
