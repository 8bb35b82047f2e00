/*
 * Cell view for the more-numbers entry; setData ignores its data.
 */
using UnityEngine;

namespace ElraNix.PageNumberList
{
    public class MoreNumberView : PageNumberView
    {
        public override void setData(NumberData _data)
        {

        }
    }
}
