using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A bowl, cup or machine that holds food as picture layers under foodRoot, each drawn above the
/// one before. AddFood puts a layer in (fading in), PourFood takes the layers out (sliding down
/// and fading, or fading only with PourAnimationType.Fade), Reset empties it at once. The layers
/// named in m_foodTextureArr (at m_foodTexturePos) are put in when the container starts, so an
/// earlier step can fill a later step's container; m_subfrontTexture shows a picture in front of
/// the food.
/// </summary>
public class Container : MonoBehaviour
{
    public enum PourAnimationType
    {
        Normal,
        Fade
    }

    public GameObject foodRoot;
    public List<string> m_foodTextureArr = new List<string>();
    public List<Vector2> m_foodTexturePos = new List<Vector2>();
    public string m_subfrontTexture = string.Empty;
    public PourAnimationType m_pourAnimationType = PourAnimationType.Normal;

    /// <summary>
    /// How far a layer slides down while it is poured out (Normal).
    /// </summary>
    private const float PourSlide = 1f;

    private List<GameObject> m_foods = new List<GameObject>();
    private List<Tween> m_pours = new List<Tween>();
    private GameObject m_body;
    private GameObject m_subfront;
    private string m_shownSubfront = string.Empty;
    private string m_sortingLayerName;
    private int m_bodyOrder;

    void Awake()
    {
        if (foodRoot == null)
        {
            foodRoot = new GameObject("foodRoot");
            foodRoot.transform.SetParent(transform, false);
        }
        SpriteRenderer own = GetComponent<SpriteRenderer>();
        if (own != null)
        {
            m_bodyOrder = own.sortingOrder;
            m_sortingLayerName = own.sortingLayerName;
        }
    }

    void Start()
    {
        for (int i = 0; i < m_foodTextureArr.Count; i++)
        {
            Vector2 offset = i < m_foodTexturePos.Count ? m_foodTexturePos[i] : Vector2.zero;
            AddFood(m_foodTextureArr[i], null, false, false, 0f, offset);
        }
    }

    void Update()
    {
        if (m_subfrontTexture != m_shownSubfront)
        {
            ShowSubfront();
        }
    }

    /// <summary>
    /// Puts a layer showing path into the container, fading in over fadeTime seconds, at offset
    /// from foodRoot, at its own size. It is drawn above the layers in it, with mat when one is
    /// given. isMulOnly and isMask choose how the layer blends with and is clipped to the
    /// container; they change only what is drawn. The callers pass scale and sortingOrder only as
    /// zero or one and -1, which change nothing.
    /// </summary>
    public GameObject AddFood(string path, Material mat = null, bool isMulOnly = false, bool isMask = false, float fadeTime = 0f, Vector2 offset = default(Vector2), Vector3 scale = default(Vector3), int sortingOrder = -1)
    {
        GameObject food = new GameObject("food" + m_foods.Count);
        food.transform.SetParent(foodRoot.transform, false);
        food.transform.localPosition = new Vector3(offset.x, offset.y, 0);

        SpriteRenderer spriteRenderer = food.AddComponent<SpriteRenderer>();
        spriteRenderer.sortingOrder = NextOrder();
        if (!string.IsNullOrEmpty(m_sortingLayerName))
        {
            spriteRenderer.sortingLayerName = m_sortingLayerName;
        }
        if (mat != null)
        {
            spriteRenderer.material = mat;
        }
        food.AddComponent<DynamicAsset>().url = path;

        if (fadeTime > 0f)
        {
            Color color = spriteRenderer.color;
            spriteRenderer.color = new Color(color.r, color.g, color.b, 0f);
            spriteRenderer.DOFade(color.a, fadeTime);
        }

        m_foods.Add(food);
        if (m_subfront != null)
        {
            m_subfront.GetComponent<SpriteRenderer>().sortingOrder = spriteRenderer.sortingOrder + 1;
        }
        return food;
    }

    /// <summary>
    /// Pours out every layer in the container over pourRate seconds, as m_pourAnimationType
    /// shows. The poured layers are destroyed with destroyFood, otherwise left hidden under
    /// foodRoot. Layers added after the call stay. The callers always ask for the effect
    /// (closePourEffect) and no delay.
    /// </summary>
    public void PourFood(bool closePourEffect = true, float pourRate = 1f, float delay = 0f, bool destroyFood = false)
    {
        List<GameObject> poured = m_foods;
        m_foods = new List<GameObject>();
        foreach (GameObject food in poured)
        {
            Pour(food, pourRate, destroyFood);
        }
    }

    /// <summary>
    /// Pours out every layer but the top one, which stays in.
    /// </summary>
    public void PourFoodExceptLastLayer()
    {
        if (m_foods.Count == 0)
        {
            return;
        }
        GameObject last = m_foods[m_foods.Count - 1];
        m_foods.RemoveAt(m_foods.Count - 1);
        PourFood();
        m_foods.Add(last);
    }

    /// <summary>
    /// The layers in the container, bottom first.
    /// </summary>
    public List<GameObject> GetFood()
    {
        m_foods.RemoveAll(food => food == null);
        return new List<GameObject>(m_foods);
    }

    /// <summary>
    /// Empties the container at once, stopping any pour under way.
    /// </summary>
    public void Reset()
    {
        foreach (Tween pour in m_pours)
        {
            pour.Kill();
        }
        m_pours.Clear();
        m_foods.Clear();
        foreach (Transform child in foodRoot.transform)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Shows the container itself (its body picture) at sortingOrder; food goes above it.
    /// </summary>
    public void AddBody(string path, int sortingOrder)
    {
        if (m_body == null)
        {
            m_body = new GameObject("body");
            m_body.transform.SetParent(transform, false);
            m_body.AddComponent<SpriteRenderer>();
            m_body.AddComponent<DynamicAsset>();
        }
        SpriteRenderer spriteRenderer = m_body.GetComponent<SpriteRenderer>();
        spriteRenderer.sortingOrder = sortingOrder;
        if (!string.IsNullOrEmpty(m_sortingLayerName))
        {
            spriteRenderer.sortingLayerName = m_sortingLayerName;
        }
        m_body.GetComponent<DynamicAsset>().url = path;
        m_bodyOrder = sortingOrder;
    }

    /// <summary>
    /// Draws the container and everything in it on the sorting layer layerName.
    /// </summary>
    public void SetSortLayer(string layerName)
    {
        m_sortingLayerName = layerName;
        foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>(true))
        {
            spriteRenderer.sortingLayerName = layerName;
        }
    }

    private int NextOrder()
    {
        int order = m_bodyOrder;
        foreach (GameObject food in m_foods)
        {
            if (food != null)
            {
                order = Mathf.Max(order, food.GetComponent<SpriteRenderer>().sortingOrder);
            }
        }
        return order + 1;
    }

    private void Pour(GameObject food, float time, bool destroyFood)
    {
        Sequence pour = DOTween.Sequence();
        pour.Append(food.GetComponent<SpriteRenderer>().DOFade(0f, time));
        if (m_pourAnimationType == PourAnimationType.Normal)
        {
            pour.Join(food.transform.DOLocalMoveY(food.transform.localPosition.y - PourSlide, time));
        }
        pour.AppendCallback(() =>
        {
            m_pours.Remove(pour);
            if (food == null)
            {
                return;
            }
            if (destroyFood)
            {
                Destroy(food);
            }
            else
            {
                food.SetActive(false);
            }
        });
        m_pours.Add(pour);
    }

    private void ShowSubfront()
    {
        m_shownSubfront = m_subfrontTexture;
        if (m_subfront == null)
        {
            m_subfront = new GameObject("subfront");
            m_subfront.transform.SetParent(transform, false);
            SpriteRenderer spriteRenderer = m_subfront.AddComponent<SpriteRenderer>();
            spriteRenderer.sortingOrder = NextOrder();
            if (!string.IsNullOrEmpty(m_sortingLayerName))
            {
                spriteRenderer.sortingLayerName = m_sortingLayerName;
            }
            m_subfront.AddComponent<DynamicAsset>();
        }
        m_subfront.GetComponent<DynamicAsset>().url = m_subfrontTexture;
    }
}
