/*
 * Shows the number of an AdaptiveNumberData in numberText; any other NumberData is ignored and
 * leaves the text unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraNix.PageNumberList
{
    public class AdaptivePageNumberView : PageNumberView
    {
        public bool isSelected = false;
        public Text numberText;
        public override void setData(NumberData _data)
        {
            if (_data is AdaptiveNumberData)
            {
                var _numberData = _data as AdaptiveNumberData;
                numberText.text = _numberData.number.ToString();
            }
        }
    }
}
