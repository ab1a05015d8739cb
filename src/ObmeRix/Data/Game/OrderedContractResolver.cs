using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObmeRix.Data.Game
{
    /// <summary>
    /// 프로퍼티를 이름 순서로 직렬화합니다. 같은 데이터는 항상 같은 chunk가 됩니다.
    /// </summary>
    public class OrderedContractResolver : DefaultContractResolver
    {
        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            // Ordinal order does not depend on the current culture. For example, "Name" sorts
            // before "name", and "Z" sorts before "a".
            return base.CreateProperties(type, memberSerialization).OrderBy(p => p.PropertyName, StringComparer.Ordinal).ToList();
        }
    }
} // namespace ObmeRix.Data.Game
