/*
 * Cell view for the right arrow; setData ignores its data.
 */
using UnityEngine;

namespace ElraNix.PageNumberList
{
    public class RightArrowView : PageNumberView
    {
        public override void setData(NumberData _data)
        {

        }
    }
}
