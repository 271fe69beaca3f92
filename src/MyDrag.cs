/*
 * Lets a UI element be dragged by the pointer while keeping the point where it was grabbed under
 * the cursor. Pointer down stores the gap between the element and the mouse. Each drag event moves
 * the element to the mouse plus that gap, unless any of the three buy layers on the Purchase
 * component of the object named "MenuScript" is showing. Pointer up and drag end reset the gap to
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class MyDrag : MonoBehaviour,IPointerDownHandler,IDragHandler,IPointerUpHandler,IEndDragHandler,IPointerEnterHandler,IPointerExitHandler
{
	public RectTransform canvas ;
	private RectTransform imgRect;
	public string text = "hello";
	private Vector2 offset = Vector2.zero;
	private Vector3 imgReduceScale = new Vector3 (0.8f,0.8f,1f);
	private Vector3 imgNormalScale = new Vector3 (1.0f,1.0f,1.0f);
	void Update()
	{

	}
	void Start(){
		imgRect = this.GetComponent<RectTransform>();//img
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Example: element at (100,200) and mouse at (110,190) give offset (-10,10). Assigning to
		// a Vector2 drops z, and when the mouse later reaches (300,300) the element goes to
		// (290,310).
		offset = transform.position - Input.mousePosition;
	}

	public void OnDrag(PointerEventData eventData)
	{
		GameObject menuScript = GameObject.Find ("MenuScript");
		if (menuScript.GetComponent<Purchase> ().bevelBuyLayer.activeInHierarchy ||
		    menuScript.GetComponent<Purchase> ().fontBuyLayer.activeInHierarchy ||
		    menuScript.GetComponent<Purchase> ().textureBuyLayer.activeInHierarchy)
			return;
		Vector2 targetPos = new Vector2();
		targetPos.x = Input.mousePosition.x;
		targetPos.y = Input.mousePosition.y;
		transform.position = targetPos + offset;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		offset = Vector2.zero;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		offset = Vector2.zero;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
	}

	public void OnPointerExit(PointerEventData eventData)
	{
	}
}
