using System;
using UnityEngine;

namespace DI.SimpleNote
{
    //simple Note for any Components but its nicer when used with Monobehaviour (classes that can attach to gameobjects)
    [SimpleNoteAttribute]
    public class SimpleNoteExample : MonoBehaviour
    {
        //Simple note with Help Box as Prefix
        [HelpBox("This is simple Note")]
        public int speed;

        //Simple note with Help Box as Prefix and MessageType Info
        [HelpBox("This is simple Note with Info type", MessageType.Info)]
        public float height;

        //Complex Note with Help Box Prefix and Error Type
        [HelpBox("\nThis is simple note with Error Type\n", MessageType.Error)]
        public string isThisError;
    }


    //HelpBox Attributes
    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public class HelpBoxAttribute : PropertyAttribute
    {
        /// <summary>
        /// These are NonSerialized because their values come from the constructor arguments, not
        /// from saved data.
        /// </summary>
        [NonSerialized] public string note;
        [NonSerialized] public MessageType messageType;


        /// <summary>
        /// With only a note given, messageType keeps its default enum value.
        /// </summary>
        public HelpBoxAttribute(string note)
        {
            this.note = note;
        }

        public HelpBoxAttribute(string note, MessageType messageType)
        {
            this.note = note;
            this.messageType = messageType;
        }

    }
	
	
    //Note System
    [Serializable]
    public class Note
    {
        public string title;
        public string note;
        


        public Note(string title, string note)
        {
            this.title = title;
            this.note = note;
        }

        /// <summary>
        /// Parameterless constructor. title and note stay null until they are set.
        /// </summary>
        public Note()
        {
        }
    }

    //Simplified Classes
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class SimpleNoteAttribute : PropertyAttribute
    {
    }
}
