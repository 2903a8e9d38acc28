/*
 * A Json.NET contract resolver that keeps camelCase names but gives generic dictionaries an array
 * contract, so their entries are written as a JSON array rather than an object.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Serialization;

public class DictionaryFriendlyContractResolver : CamelCasePropertyNamesContractResolver
{
	protected override Newtonsoft.Json.Serialization.JsonContract CreateContract(Type objectType)
	{
		// Covers types declared as IDictionary<,> itself, which GetInterfaces does not report.
		if (objectType.IsGenericType &&
			objectType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IDictionary<,>))
		{
			return new JsonArrayContract(objectType);
		}
		if (objectType.GetInterfaces().Any(i => i.IsGenericType &&
											   i.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IDictionary<,>)))
		{
			return new JsonArrayContract(objectType);
		}
		return base.CreateContract(objectType);
	}
}
