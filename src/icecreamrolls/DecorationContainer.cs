/*
 * Gives the children of this container stepped z positions, so their depth follows child order.
 */
using UnityEngine;

namespace icecreamrolls
{
    public class DecorationContainer : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        public void RefreshChildZPosition()
        {


            for (int i = 0; i < transform.childCount; i++)
            {
                Transform trans = transform.GetChild(i);
                Vector3 pos = trans.position;
                // Child i sits 0.001 * i below the container's z: with the container at z 0, child
                // 3 moves to -0.003, and x and y stay unchanged.
                pos.z = transform.position.z - i * 0.001f;
                trans.position = pos;
            }
        }
    }
}
