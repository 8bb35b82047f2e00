/*
 * Base cell view whose setData does nothing; subclasses override it for each NumberData type.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;

namespace ElraNix.PageNumberList
{
    public class PageNumberView : EnhancedScrollerCellView
    {
        public virtual void setData(NumberData _data)
        {

        }
    }
}
