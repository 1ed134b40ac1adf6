/*
 * Turns a touch held still on a list item into a drag of that item through DownloadAssetObject.
 * While isScroll is false a drag is in progress and the ScrollRect stays disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ObjectsDrag : MonoBehaviour {

	public GameObject roomObject, scrollRect;
	public bool isScroll = true;
	void Update () {
		if (Input.touchCount == 1) {
			Touch touch = Input.GetTouch (0);
			Vector2 touchPosition = touch.position;

			PointerEventData eventDataCurrentPosition = new PointerEventData (EventSystem.current);
			eventDataCurrentPosition.position = new Vector2 (touchPosition.x, touchPosition.y);
			List<RaycastResult> results = new List<RaycastResult> ();
			EventSystem.current.RaycastAll (eventDataCurrentPosition, results);

			// A press that moves at once never reaches Stationary, so it scrolls the list instead
			// of starting a drag. The top UI hit must also share roomObject's name.
			if (results.Count > 0 && results [0].gameObject.name == this.roomObject.name && touch.phase == TouchPhase.Stationary && isScroll) {
				roomObject.GetComponent<Image> ().color = Color.gray;
				FindObjectOfType<DownloadAssetObject> ().DisableDragScript (roomObject);
				FindObjectOfType<DownloadAssetObject> ().BeginDrag (roomObject);
				scrollRect.GetComponent<ScrollRect> ().enabled = false;
				isScroll = false;
			}
			if (touch.phase == TouchPhase.Moved && !isScroll) {
				FindObjectOfType<DownloadAssetObject> ().Drag ();
			}
			// Ending a drag restores the item color, the scrolling and the drag script, in the
			// reverse order of starting.
			if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && !isScroll) {
				roomObject.GetComponent<Image> ().color = Color.white;
				FindObjectOfType<DownloadAssetObject> ().EndDrag ();
				scrollRect.GetComponent<ScrollRect> ().enabled = true;
				FindObjectOfType<DownloadAssetObject> ().EnableDragScript ();
				isScroll = true;
			}
			
		}
	}
}
