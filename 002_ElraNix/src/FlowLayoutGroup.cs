/*
 * Subclasses LayoutGroup with all four layout overrides empty, so it sizes and places no children.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlowLayoutGroup : LayoutGroup
{
	public override void CalculateLayoutInputHorizontal()
	{

	}

	public override void CalculateLayoutInputVertical()
	{
	}

	public override void SetLayoutHorizontal()
	{
	}

	public override void SetLayoutVertical()
	{
	}
}
