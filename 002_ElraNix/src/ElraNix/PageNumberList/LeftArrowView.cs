/*
 * Cell view for the left arrow; setData ignores its data.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraNix.PageNumberList
{
    public class LeftArrowView : PageNumberView
    {

        public override void setData(NumberData _data)
        {

        }

    }
}
