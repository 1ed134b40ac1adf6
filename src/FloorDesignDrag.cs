/*
 * Turns a long press on one floor design tile into a drag handled by AddFloorDesign. When the
 * single touch is stationary and the topmost UI hit is this tile, it tints the tile gray, stops
 * the list from scrolling and starts the drag. Moves forward to Drag, and an end or cancel
 * restores the tint and scrolling and ends the drag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FloorDesignDrag : MonoBehaviour
{
    public GameObject texture;
    public GameObject scrollRect;
    /// <summary>
    /// True while no drag is running. It stops the start block from firing twice and gates the move
    /// and end blocks.
    /// </summary>
    bool isScroll = true;

    void Update()
    {
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            Vector2 coordinates = touch.position;

            PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
            eventDataCurrentPosition.position = new Vector2(coordinates.x, coordinates.y);
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

            // Only the topmost raycast hit is checked, and only by name, so the tile name must be
            // unique among the UI under the touch.
            if (results.Count > 0 && results[0].gameObject.name == texture.name && touch.phase == TouchPhase.Stationary && isScroll)
            {
                texture.GetComponent<Image>().color = Color.gray;

                FindObjectOfType<AddFloorDesign>().DisableDragScript(texture);
                FindObjectOfType<AddFloorDesign>().BeginDrag(texture.name);
                scrollRect.GetComponent<ScrollRect>().enabled = false;
                isScroll = false;
            }

            if (touch.phase == TouchPhase.Moved && !isScroll)
            {
                FindObjectOfType<AddFloorDesign>().Drag();
            }

            if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && !isScroll)
            {
                texture.GetComponent<Image>().color = Color.white;
                FindObjectOfType<AddFloorDesign>().EndDrag(texture.name);
                scrollRect.GetComponent<ScrollRect>().enabled = true;
                FindObjectOfType<AddFloorDesign>().EnableDragScript();
                isScroll = true;
            }


        }
    }
}
