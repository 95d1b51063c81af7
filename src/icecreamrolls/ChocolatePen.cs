using UnityEngine;

namespace icecreamrolls{
    /// <summary>
    /// Holds a reference to the ice scroll view.
    /// </summary>
    public class ChocolatePen : MonoBehaviour
    {
        public CupIceScrollView m_cupIce;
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
