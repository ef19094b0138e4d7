/*
 * Round-trips a populated model through Json.NET: it serializes the model to a JSON string,
 * deserializes that string into a new instance and logs the size of the rebuilt list.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace DustinHorne.Json.Examples
{
    public class JNSimpleObjectSample
    {
        public void Sample()
        {
            JNSimpleObjectModel simpleObject = new JNSimpleObjectModel
            {
                IntValue = 5,
                FloatValue = 4.98f,
                StringValue = "Simple Object",
                IntList = new List<int> { 4, 7, 25, 34 },
                ObjectType = JNObjectType.BaseClass
            };

            string serialized = JsonConvert.SerializeObject(simpleObject);
            JNSimpleObjectModel deserialized = JsonConvert.DeserializeObject<JNSimpleObjectModel>(serialized);

            // Logs 4 when the list survives the round trip.
            Debug.Log(deserialized.IntList.Count);
        }
    }
}
