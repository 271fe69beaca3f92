/*
 * Centres a child inside its parent and sizes it from the parent's aspect ratio, so that a
 * 90°-rotated background fills the parent. The layout runs once in Awake and again whenever Unity
 * reports a change in the rect's dimensions.
 */
using UnityEngine;

/// <summary>
/// 将旋转背景节点居中放置在它的父节点里，并沿宽度或高度缩放到足以充满父背景而不留空隙。
/// 将此组件挂载到子节点RotatedNode
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class RotatedNodeFillParent : MonoBehaviour
{
    private RectTransform rectTransform;

	void Awake()
	{
		this.rectTransform = GetComponent<RectTransform>();
		this.OnRectTransformDimensionsChange();
	}

	void OnRectTransformDimensionsChange()
	{
		if (!this.rectTransform)
			return;
		if (transform.parent == null)
			return;
		
		var parentRectTransform = this.transform.parent.GetComponent<RectTransform>();
		if (!parentRectTransform)
			return;
		
		// Example: a 200x100 parent gives ratio 2, so y=1 and x=0.25. Anchors then span
		// (0.25,-0.5) to (0.75,1.5), a 100x200 child that, once rotated, covers the 200x100
		// parent.
		float parentRatio = parentRectTransform.rect.size.x/parentRectTransform.rect.size.y;
		float y = parentRatio/2;//y定位为0.5 ± y
		float x = 1.0f/parentRatio/2;//x定位为0.5 ± x
		rectTransform.anchorMin = new Vector2 (0.5f-x, 0.5f-y);
		rectTransform.anchorMax = new Vector2 (0.5f+x, 0.5f+y);
		rectTransform.anchoredPosition = Vector3.zero;//修正旧有偏移
		rectTransform.offsetMin = Vector2.zero;
		rectTransform.offsetMax = Vector2.zero;
    }
}
