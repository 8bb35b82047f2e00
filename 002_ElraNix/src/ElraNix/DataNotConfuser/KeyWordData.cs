/*
 * Keyword list response; each entry carries a single keywords string.
 */
using System.Collections.Generic;

namespace ElraNix.DataNotConfuser
{
    public class KeyWordListData : UIData
    {
        public string code;
        public string message;
        public List<KeyWord> data;
    }

    public class KeyWord : UIData
    {
        public string keywords;
    }
}
