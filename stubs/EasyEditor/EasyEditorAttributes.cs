// Stand-in for EasyEditor (an inspector plug-in): its attributes only; they do nothing at run time.
using System;
using UnityEngine;

namespace EasyEditor
{
    public enum MessageType
    {
        Warning = 2
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class InspectorAttribute : Attribute
    {
        public int order;
        public string group;
        public string groupDescription;
        public string rendererType;
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class CommentAttribute : PropertyAttribute
    {
        /// <summary>
        /// The comment text is ignored in this stub, unlike EasyEditor, which keeps it for its
        /// inspector to draw.
        /// </summary>
        public CommentAttribute(string comment)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class MessageAttribute : PropertyAttribute
    {
        public MessageType messageType;

        public MessageAttribute(string text)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class VisibilityAttribute : PropertyAttribute
    {
        public VisibilityAttribute(string id, object value)
        {
        }

        public VisibilityAttribute(string method)
        {
        }
    }
}
