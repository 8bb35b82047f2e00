/*
 * Plain data shapes matching the message endpoints' JSON; MessageListData is filled by LitJson in
 * the list screen. A list response wraps a page holding the total count, the unread count and the
 * entries, and a detail response wraps one content string. Every value, counts and flags included,
 * is a string.
 */
using System.Collections.Generic;
using UnityEngine;
namespace ElraNix.DataNotConfuser
{
    class MessageListData : UIData
    {
        public string code;
        public string message;
        public MessagePageData data;
    }

    class MessagePageData : UIData
    {
        public string count;
        public string no_read;
        public List<MessageBaseData> list;
    }

    public class MessageBaseData : UIData
    {
        public string message_id;
        public string message_type;
        public string msgTitle;
        public string content;
        public string is_read;
        public string add_time;
        public string user_id;
    }

    public class MessageDetailData
    {
        public string code;
        public string message;
        public MessageContent data;
    }

    public class MessageContent
    {
        public string content;
    }
}
