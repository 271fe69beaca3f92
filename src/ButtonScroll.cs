/*
 * Relays each pointer click on its object to the listeners of onClick.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ButtonScroll : MonoBehaviour, IPointerClickHandler {

	public UnityEvent onClick = new UnityEvent ();

	public void OnPointerClick (PointerEventData eventData)
	{
		onClick.Invoke ();
	}
}
