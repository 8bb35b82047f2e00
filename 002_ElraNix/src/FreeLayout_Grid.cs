/*
 * Stacks each FreeLayout_Child under this object from top to bottom at x 0, one unit apart, then
 * sets this object's height to the full extent of the stack.
 */
using UnityEngine;
/// <summary>
/// Free layout.条目不规则布局方式（每个内容的高宽可自定义，但x间距不可变）
/// </summary>
public class FreeLayout_Grid : MonoBehaviour {
	void Start ()
	{
		FreeLayout();
	}
	// Update is called once per frame
	void Update () 
	{
	
	}
	public void FreeLayout()
	{
		FreeLayout_Child[] children = this.GetComponentsInChildren<FreeLayout_Child>();
		RectTransform textrt;
		float lastheight = -1;
		for(int i =0;i<children.Length;i++)
		{
			textrt = children[i].GetComponent<RectTransform>();
			textrt.anchoredPosition = new Vector2(0,lastheight);
			// Heights 50 and 30 place the children at -1 and -52 and end at -83, so the container
			// becomes 83 tall.
			lastheight = lastheight - (textrt.sizeDelta.y+1);
		}
		textrt = this.GetComponent<RectTransform>();
		textrt.sizeDelta = new Vector2(textrt.sizeDelta.x, Mathf.Abs(lastheight));
	}
}
