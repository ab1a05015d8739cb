/*
 * Extends Json.NET's default contract so that a property the base marks read-only becomes writable
 * when it has any setter, public or not.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Reflection;

namespace ObmeRix.Data.Game
{
    /// <summary>
    /// private setter를 가진 프로퍼티도 Deserialize 할 때 값을 채웁니다.
    /// </summary>
    public class PrivateSetterContractResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);

            if (!property.Writable)
            {
                PropertyInfo propertyInfo = member as PropertyInfo;
                if (propertyInfo != null)
                {
                    // GetSetMethod(true) also finds non-public setters. A property with no setter
                    // stays read-only, and fields keep the base setting because the cast yields
                    // null.
                    property.Writable = propertyInfo.GetSetMethod(true) != null;
                }
            }

            return property;
        }
    }
} // namespace ObmeRix.Data.Game
