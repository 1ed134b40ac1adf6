/*
 * Invokes onLongPress on every frame while the pointer is down on this element, starting from the
 * first frame. Releasing the pointer or leaving the element clears the flag and stops the calls.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ButtonLongPress : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	[Tooltip("How long must pointer be down on this object to trigger a long press")]
	public UnityEvent onLongPress = new UnityEvent();

	private bool isPointerDown;

	private void Update()
	{
		if (isPointerDown)
		{
			onLongPress.Invoke();
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		isPointerDown = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		isPointerDown = false;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		isPointerDown = false;
	}
}
