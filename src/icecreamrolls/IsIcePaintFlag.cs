/*
 * Marks an object with a single boolean that other components can read.
 */
using UnityEngine;

namespace icecreamrolls
{
    public class IsIcePaintFlag : MonoBehaviour
    {
        public bool m_isIcePaint = false;


        void Start()
        {

        }


        void Update()
        {

        }
    }
}
