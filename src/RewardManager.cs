using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lock gate of a scroll of items. An item named in m_lockedItems stays locked until its
/// content is unlocked (the full pack unlocks everything, the decoration pack a decoration
/// scroll (m_isDecoration) and the food pack the others) or a rewarded video unlocks that item.
/// Asked for a locked item, Requeset opens the unlock popup and answers true, meaning the tap is
/// taken; otherwise it answers false and the caller goes on with the item.
/// </summary>
public class RewardManager : MonoBehaviour
{
    public List<string> m_lockedItems = new List<string>();
    public bool m_isDecoration = false;

    /// <summary>
    /// The unlock popup opens on the root canvas, offering the pack of this scroll's kind; a
    /// video watched to the end there unlocks the item. The callers' index and flag do not change
    /// the answer: only the item's name and the unlocked content do.
    /// </summary>
    public bool Requeset(GameObject item, int index = 0, bool flag = false)
    {
        if (!IsLocked(item))
        {
            return false;
        }
        var preb = Resources.Load("Prefab/MiniShopLayer") as GameObject;
        var layer = Instantiate(preb) as GameObject;
        layer.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        MiniShopLayer popup = layer.GetComponent<MiniShopLayer>();
        popup.IsDec = m_isDecoration;
        string itemName = item.name;
        popup.unlockAction += (unlocked) =>
        {
            if (unlocked)
            {
                m_lockedItems.Remove(itemName);
            }
        };
        return true;
    }

    bool IsLocked(GameObject item)
    {
        if (!m_lockedItems.Contains(item.name))
        {
            return false;
        }
        if (UnlockManager.instance.isAllUnlocked)
        {
            return false;
        }
        return m_isDecoration ? !UnlockManager.instance.isDecorationUnlocked : !UnlockManager.instance.isFoodUnlocked;
    }
}
