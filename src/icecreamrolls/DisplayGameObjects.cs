/*
 * Shows one child by index and looks up a child's index by its name.
 */
using UnityEngine;
namespace icecreamrolls
{
    public class DisplayGameObjects : MonoBehaviour
    {
        // Use this for initialization
        public DisplayGameObjects()
        {

        }

        public void ChangeDisplayWithIndex(int index)
        {
            for (int i = 0; i < this.transform.childCount; i++)
            {
                Transform trans = transform.GetChild(i);
                // Only the child at index is active; an index outside 0..childCount-1 leaves every
                // child inactive.
                trans.gameObject.SetActive((index == i) ? true : false);
            }
        }

        /// <summary>
        /// Matches by name, so the first sibling with the same name wins. When nothing matches the
        /// result is 0, the same as for the first child.
        /// </summary>
        public static int GetIndexInParent(GameObject go)
        {
            int ret = 0;
            for (int i = 0; i < go.transform.parent.childCount; i++)
            {
                if (go.name == go.transform.parent.GetChild(i).name)
                {
                    ret = i;
                    break;
                }
            }
            return ret;
        }
    }
}
