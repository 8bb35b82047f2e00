/*
 * Marker types for the entries of a page-number list. Only AdaptiveNumberData carries values, a
 * page number and a selected flag; the arrow, more and jump-to types are told apart purely by
 * their runtime type.
 */
using UnityEngine;

namespace ElraNix.PageNumberList
{
    public class NumberData
    {
        public NumberData()
        {
        }
    }

    public class LeftArrow : NumberData
    {
        public LeftArrow() : base()
        {

        }

    }

    public class RightArrow : NumberData
    {
        public RightArrow() : base()
        {

        }

    }

    public class MoreNumberData : NumberData
    {
        public MoreNumberData() : base()
        {

        }
    }

    public class JumpToData : NumberData
    {
        public JumpToData() : base()
        {

        }
    }

    public class AdaptiveNumberData : NumberData
    {
        public int number;
        public bool isSelected = false;
        public AdaptiveNumberData(int _data) : base()
        {
            number = _data;
        }
    }
}
