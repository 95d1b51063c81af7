/*
 * Snapshots its GameObject's world position, active flag, DynamicAsset url and SpriteRenderer
 * sorting in CacheData, and ResetData writes them back. Call CacheData first: otherwise ResetData
 * moves the object to the origin and deactivates it, because _active defaults to false.
 */
using UnityEngine;

public class GameObjectCache : MonoBehaviour
{

	public int _sortingOrder;
	public string _sortingLayerName = "Default";
	public bool _active;
	public Vector3 _postion = Vector3.zero;

	public string _url = string.Empty;

	public void CacheData ()
	{
		this._postion = this.gameObject.transform.position;
		this._active = this.gameObject.activeSelf;
		DynamicAsset asset = this.gameObject.GetComponent<DynamicAsset> ();
		if (asset != null) {
			this._url = asset.url;
		}

		SpriteRenderer sprite = this.gameObject.GetComponent<SpriteRenderer> ();
		if (sprite != null) {
			this._sortingOrder = sprite.sortingOrder;
			this._sortingLayerName = sprite.sortingLayerName;
		}
	}

	public void ResetData ()
	{
		this.gameObject.transform.position = this._postion;
		this.gameObject.SetActive (this._active);
		// Components are looked up again on each call. One that is missing at either time is
		// skipped and keeps its current values.
		DynamicAsset asset = this.gameObject.GetComponent<DynamicAsset> ();
		if (asset != null) {
			asset.url = this._url;
		}

		SpriteRenderer sprite = this.gameObject.GetComponent<SpriteRenderer> ();
		if (sprite != null) {
			sprite.sortingOrder = this._sortingOrder;
			sprite.sortingLayerName = this._sortingLayerName;
		}
	}
}
