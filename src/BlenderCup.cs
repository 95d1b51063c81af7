/*
 * Controls the blender cup's visuals: the juice level, the flavor texture, the lid position and a
 * tilt-and-pour animation. Start records the lid's rest position, and OpenLid offsets from it, so
 * Start must run before OpenLid. PourJuice swaps the mask to a rotated size with a "_h" material,
 * turns the cup 90 degrees, slides the juice out and turns the cup back.
 */
using UnityEngine;
using DG.Tweening;

public class BlenderCup : MonoBehaviour
{
    public GameObject m_cupBack;
    public GameObject m_cupFront;
    public GameObject m_juice;
    public GameObject m_triggle;
    public GameObject m_lid;
    public GameObject m_knife;

    /// <summary>
    /// Local Y values for the juice when empty and when full, used by SetJuiceEmpty.
    /// </summary>
    public float m_minY;
    public float m_maxY;

    public string m_pathPre = string.Empty;

    /// <summary>
    /// 杯子类型
    /// </summary>
    public int m_cupTypeTag = 0;

    /// <summary>
    /// Starts at 0, so UpdateFlavor(0) on a fresh cup loads nothing. Flavor 2 loads m_pathPre +
    /// "3.png".
    /// </summary>
    private int m_flavorIndex = 0;

    // Use this for initialization

    private Vector3 m_lidPosition;
    void Start( )
    {
        if(m_lid != null)
        {
            m_lidPosition = m_lid.transform.localPosition;
        }
    }

    // Update is called once per frame
    void Update( )
    {
    }

    public void UpdateFlavor(int flavor)
    {

        if(m_flavorIndex != flavor)
        {
            m_flavorIndex = flavor;
            if(m_cupTypeTag == 0)
            {
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + (flavor + 1) + ".png", m_juice));
            }
            else
            {
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, m_pathPre + (flavor + 1) + ".png",m_juice));
            }

        }
    }

    public void SetJuiceEmpty(bool empty = true)
    {
        if(empty)
        {
            m_juice.transform.localPosition = new Vector3(0, m_minY, 0);
        }
        else
        {
            m_juice.transform.localPosition = new Vector3(0, m_maxY, 0);
        }

    }


    public void AddJuice(float dt = 3)
    {

        // Moves the juice to the local origin, regardless of m_maxY.
        m_juice.transform.DOLocalMove(new Vector3(0, 0, 0), dt);

    }

    public void OpenLid(bool open = true, bool animation = true)
    {

        if(open)
        {
            if(animation)
                m_lid.transform.DOLocalMove(m_lidPosition + new Vector3(0, 10, 0), 1);
            else
                m_lid.transform.localPosition = m_lidPosition + new Vector3(0, 10, 0);
        }
        else
        {
            if(animation)
                m_lid.transform.DOLocalMove(m_lidPosition, 1);
            else
                m_lid.transform.localPosition = m_lidPosition;
        }
    }

    public void PourJuice(float dt, float delay = 0)
    {
        SpriteMask mask = gameObject.GetComponent<SpriteMask>();

        Vector2 size = mask.maskSize.size;
        string matName = mask.maskMaterials[0].name;
        Debug.Log("=======matName==" + matName);

        // Loads the horizontal variant of the current mask material, named "<name>_h", from
        // Resources/Material.
        Material mat = Resources.Load("Material/" + matName + "_h") as Material;

        // Width and height are swapped to match the 90-degree turn, keeping the mask centered: a
        // 2x4 mask becomes 4x2, with its corner at (-2, -1).
        mask.maskSize = new Rect(-size.y / 2, -size.x / 2, size.y, size.x);

        mask.maskMaterials = new Material[] { mat };

        SpriteRenderer r = m_juice.GetComponent<SpriteRenderer>();
        r.material = mat;

        transform.localRotation = Quaternion.Euler(new Vector3(0,0,90));

        Sequence s = DOTween.Sequence();
        s.AppendInterval(delay);
        // The juice slides left by 95% of the mask width; the mask is read again here, so the
        // swapped width is used.
        s.Append(m_juice.transform.DOLocalMove(new Vector3(-gameObject.GetComponent<SpriteMask>().maskSize.width * 0.95f,m_juice.transform.localPosition.y,0),dt));
        s.Append(transform.DOLocalRotate(new Vector3(0,0,0),0.5f));

    }
}
