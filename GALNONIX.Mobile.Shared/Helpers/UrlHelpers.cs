/*
 * Builds a URL query string from an object's readable, non-null properties by reflection.
 * Collections of primitives or strings become a single value joined by the separator. Nested
 * objects are expanded recursively under a dotted prefix, and the remaining properties are written
 * as escaped name=value pairs joined by "&".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GALNONIX.Mobile.Shared.Helpers
{
    public static class UrlHelpers
    {

        public static string ToQueryString(this object request,
                        string prefix = "",
                        string separator = ",")
        {
            if (request == null)
                throw new ArgumentNullException("request");

            // Get all properties on the object
            Dictionary<string,object> properties = request.GetType()
                                .GetRuntimeProperties()
                                .Where(x => x.CanRead)
                                .Where(x => x.GetValue(request, null) != null)
                                .ToDictionary(x => x.Name, x => x.GetValue(request, null));
           
            // Get names for all IEnumerable properties (excl. string)
            var propertyNames = properties
                .Where(x => !(x.Value is string) && x.Value is IEnumerable)
                .Select(x => x.Key)
                .ToList();

            // Concat all IEnumerable properties into a comma separated string
            foreach (var key in propertyNames)
            {
                Type valueType = properties[key].GetType();
                // A generic collection takes its first type argument and an array its element
                // type. For other types this can be null, and the value is left as it is.
                Type valueElemType = valueType.IsConstructedGenericType
                                        ? valueType.GenericTypeArguments[0]
                                        : valueType.GetElementType();
                if (valueElemType != null && (valueElemType.GetTypeInfo().IsPrimitive || valueElemType == typeof(string)))
                {
                    var enumerable = properties[key] as IEnumerable;
                    // For example, an int[] {1, 2} becomes "1,2", which is later escaped to
                    // "1%2C2".
                    properties[key] = string.Join(separator, enumerable.Cast<object>());
                }
            }           
            
            // Get names for all nested object properties
            propertyNames = properties
                .Where(x => !propertyNames.Contains(x.Key) && !(x.Value is string) && !x.Value.GetType().GetTypeInfo().IsValueType && !x.Value.GetType().GetTypeInfo().IsPrimitive)
                .Select(x => x.Key)
                .ToList();


            List<string> list = new List<string>();
            foreach (var key in propertyNames)
            {
                // For example, a property User holding an object whose Id is 5 yields "User.Id=5".
                // Removing the key keeps it out of the flat pairs built below.
                list.Add(properties[key].ToQueryString(prefix + key + ".", separator));
                properties.Remove(key);
            }
            // Only names and values are escaped; the prefix is added as it is. With no properties
            // left this gives an empty string, which the length filter below drops.
            list.Add(string.Join("&", properties.Select(x => prefix + Uri.EscapeDataString(x.Key) + "=" + Uri.EscapeDataString(x.Value.ToString()))));
            return string.Join("&", list.Where(x => x.Length > 0));
        }
    }
}
