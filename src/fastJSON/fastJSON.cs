/*
 * Wraps Json.NET. Parse returns a flat Dictionary<string,object>, where nested objects remain
 * Json.NET objects and integers become Int64. NestedParse routes values through
 * DictionaryConverter, so nested objects also become dictionaries. Instance is a shared object
 * with no state.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections;
using System.Collections.Generic;


namespace fastJSON
{
	public class JSON {

		public static readonly JSON Instance = new JSON();

		public JSON(){
		}

		public string ToJSON(object obj, bool throaway){

			return JsonConvert.SerializeObject(obj);
		}

		public object Parse(string json){

			return JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
		}



		public object NestedParse(string json){

			return JsonConvert.DeserializeObject<IDictionary<string,object>>(json, new DictionaryConverter());
		}

	}
	
	public class DictionaryConverter : CustomCreationConverter<IDictionary<string,object>>
	{
	    /** 
	     * create the instance of the derived class.
	     * 
	     */
	    public override IDictionary<string, object> Create(Type objectType)
	    {
	        return new Dictionary<string, object>();
	    }
	 
	    /** 
	     * determine if this class can be converted.
	     */
	    public override bool CanConvert(Type objectType)
	    {
	        // Accepting object makes the converter apply to every dictionary value, which is how
	        // nested objects are converted recursively.
	        return objectType == typeof (object) || base.CanConvert(objectType);
	    }
	 
	    /** 
	     * override the default Json reader.
	     */
	    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	    {
	        // Objects and nulls take the creation path, which builds a Dictionary through Create
	        // and fills it. Any other token is deserialized by the serializer with no target type.
	        if (reader.TokenType == JsonToken.StartObject 
	              || reader.TokenType == JsonToken.Null)
	            return base.ReadJson(reader,objectType, existingValue,serializer);
	        return serializer.Deserialize(reader);
	    }
	    
	}

}
