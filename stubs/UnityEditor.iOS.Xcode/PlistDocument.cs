// Stand-in for UnityEditor.iOS.Xcode's PlistDocument, not Unity's own code: ReadFromString hands the XML
// plist text on to the NuGet package plist-cil and turns its objects into PlistElements.
using System;
using System.Collections.Generic;
using System.Text;
using Claunia.PropertyList;

namespace UnityEditor.iOS.Xcode
{
    public class PlistDocument
    {
        public PlistElementDict root;

        public PlistDocument() { root = new PlistElementDict(); }

        /// <summary>Parses plist text whose top element is a dictionary; throws if it is not a valid plist.</summary>
        public void ReadFromString(string text)
        {
            var top = PropertyListParser.Parse(Encoding.UTF8.GetBytes(text)) as NSDictionary;
            if (top == null) throw new FormatException("The plist's root is not a dictionary");
            root = (PlistElementDict)PlistElement.From(top);
        }
    }

    public class PlistElement
    {
        public int AsInteger() { return ((PlistElementInteger)this).value; }
        public string AsString() { return ((PlistElementString)this).value; }

        internal static PlistElement From(NSObject o)
        {
            var dict = o as NSDictionary;
            if (dict != null)
            {
                var result = new PlistElementDict();
                foreach (var pair in dict) result.values[pair.Key] = From(pair.Value);
                return result;
            }
            var number = o as NSNumber;
            if (number != null && number.isInteger()) return new PlistElementInteger(number.ToInt());
            var str = o as NSString;
            if (str != null) return new PlistElementString(str.Content);
            return new PlistElementString(o == null ? null : o.ToString());
        }
    }

    public class PlistElementString : PlistElement
    {
        public string value;
        public PlistElementString(string v) { value = v; }
    }

    public class PlistElementInteger : PlistElement
    {
        public int value;
        public PlistElementInteger(int v) { value = v; }
    }

    public class PlistElementDict : PlistElement
    {
        public IDictionary<string, PlistElement> values = new SortedDictionary<string, PlistElement>();
    }
}
