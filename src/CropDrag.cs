/*
 * Drags a UI image inside a fixed crop window along one axis, which is chosen from the mask string
 * and the image's shape. OnPointerDown records the gap between the image and the pointer in canvas
 * space. OnDrag adds that gap back to each new pointer point, clamps the result so the scaled
 * image still covers the crop window, and moves a second image to match; OnPointerUp and OnEndDrag
 * clear the gap.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CropDrag : MonoBehaviour,IPointerDownHandler,IDragHandler,IPointerUpHandler,IEndDragHandler,IPointerEnterHandler,IPointerExitHandler
{
	public RectTransform canvas;
	public GameObject imageCopy;
	public string maskSize;
	public GameObject cropRect;

	private RectTransform imgRect;
	/// <summary>
	/// Image position minus pointer position at press time, so the grabbed point stays under the
	/// pointer while dragging.
	/// </summary>
	private Vector2 offset = Vector3.zero;
	private Vector2 offsetCopy = Vector3.zero;

	private Vector3 imgReduceScale = new Vector3 (0.8f,0.8f,1);
	private Vector3 imgNormalScale = new Vector3 (1,1,1);


	void Start ()
	{
		imgRect = GetComponent<RectTransform> ();
		Application.targetFrameRate = 60;
	}
		
	public void OnPointerDown (PointerEventData eventData)
	{
		Vector2 localPos = eventData.position;
		Vector2 localPoint = new Vector2 ();
		bool isRect = RectTransformUtility.ScreenPointToLocalPointInRectangle (canvas, localPos, eventData.enterEventCamera, out localPoint);
		if (isRect)
		{
			offset = imgRect.anchoredPosition - localPoint;
			offsetCopy = imageCopy.GetComponent<RectTransform> ().anchoredPosition - localPoint;
		} 

	}


	public void OnDrag (PointerEventData eventData)
	{
		Vector2 localPos = eventData.position;
		Vector2 localPoint = new Vector2 ();
		bool isRect = RectTransformUtility.ScreenPointToLocalPointInRectangle (canvas, localPos, eventData.enterEventCamera, out localPoint);


		float imgMinHeight = 0;
		float imgMaxHeight = 0;

		var cropWindow = cropRect.GetComponent<RectTransform> ().rect;
		var img = imageCopy.GetComponent<RectTransform> ().rect;
		float imageScale = imageCopy.GetComponent<RectTransform> ().localScale.x;
		// How far the scaled image overhangs the crop window on each side; e.g. height 1000 at
		// scale 0.8 gives 800, and minus a 600 window that leaves 100 per side, so y may range
		// from -100 to 100.
		var halfExtraHeight = img.height * imageScale / 2 - cropWindow.height / 2;

		imgMinHeight = -halfExtraHeight;
		imgMaxHeight = halfExtraHeight;
		var halfExtraWidth = img.width * imageScale / 2 - cropWindow.width / 2;
		float imgMinWidth = -halfExtraWidth;
		float imgMaxWidth = halfExtraWidth;




		Debug.Log ((int)cropWindow.width + "..." + (int)(img.width * imageScale));
		Debug.Log ((int)cropWindow.width > (int)(img.width * imageScale));

		// Nothing moves when the crop window is larger than the scaled image in either dimension,
		// because no position keeps it covered; both sizes are cut to whole units before
		// comparing.
		if( (int)cropWindow.width > (int)(img.width * imageScale) ||
			(int)cropWindow.height > (int)(img.height * imageScale)){
			return;
		}

		if (isRect)
		{
			RectTransform parent = imgRect.transform.parent.gameObject.GetComponent<RectTransform> ();

			// For the one mask value whose axis depends on shape, landscape or square images drag
			// sideways and portrait images drag vertically.
			bool instagram = false;
			if (maskSize == "instagram")
			{
				if (img.width >= img.height) {

					instagram = true;
				} else {
					instagram = false;
				}
			}

			// The listed masks move the image only vertically; every other mask string moves it
			// only horizontally.
			if (maskSize == "16x9" || 
				maskSize == "twitter" || 
				(maskSize == "instagram" && !instagram) ||
				maskSize == "facebook" || 
				maskSize == "4x3")
			{
				Vector3 position = offset + localPoint;
				if (position.y < imgMinHeight) {
					position.y = imgMinHeight;
				}

				if (position.y > imgMaxHeight) {
					position.y = imgMaxHeight;
				}
				
				imgRect.anchoredPosition = new Vector2 (imgRect.anchoredPosition.x, position.y);

				// The second image takes the parent's position shifted by the dragged image's new
				// offset on the moving axis, so the two stay aligned.
				imageCopy.GetComponent<RectTransform> ().anchoredPosition =
					new Vector2 (parent.anchoredPosition.x, parent.anchoredPosition.y + imgRect.anchoredPosition.y);
			}
			else {
				Vector3 position = offset + localPoint;
				if (position.x < imgMinWidth) {
					position.x = imgMinWidth;
				}

				if (position.x > imgMaxWidth) {
					position.x = imgMaxWidth;
				}

				imgRect.anchoredPosition = new Vector2 (position.x, imgRect.anchoredPosition.y);

				imageCopy.GetComponent<RectTransform> ().anchoredPosition =
					new Vector2 (parent.anchoredPosition.x + imgRect.anchoredPosition.x, parent.anchoredPosition.y);
			}


		}

	}


	public void OnPointerUp (PointerEventData eventData)
	{
		offset = Vector2.zero;
	}

	public void OnEndDrag (PointerEventData eventData)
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
