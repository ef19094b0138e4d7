// Stand-in for the JSON package's example model (DustinHorne.Json.Examples).
using System.Collections.Generic;

namespace DustinHorne.Json.Examples
{
    public enum JNObjectType
    {
        BaseClass
    }

    public class JNSimpleObjectModel
    {
        public int IntValue { get; set; }
        public float FloatValue { get; set; }
        public string StringValue { get; set; }
        public List<int> IntList { get; set; }
        public JNObjectType ObjectType { get; set; }
    }
}
