using UnityEngine;

namespace CaldaNix
{
    /// <summary>
    /// The component that Init puts on its game object. The engine calls Update once a frame, and
    /// each call advances every queued request one step.
    /// </summary>
    internal class OrangeObject : MonoBehaviour
    {
        public const string OBJECT_NAME = "OrangeObject";

        private void Update()
        {
            OrangeCoroutine.StartCoroutine();
        }
    }
}
