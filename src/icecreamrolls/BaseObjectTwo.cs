using UnityEngine;

namespace icecreamrolls
{
    /// <summary>
    /// Holds a type string and two integer markers for other code to read.
    /// </summary>
    public class BaseObjectTwo : MonoBehaviour
    {
        public string type = string.Empty;
        public int tag;
        public int flag;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
