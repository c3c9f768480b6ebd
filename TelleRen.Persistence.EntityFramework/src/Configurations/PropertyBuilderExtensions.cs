using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;

namespace TelleRen.Persistence.EntityFramework.Configurations
{
    public static class PropertyBuilderExtensions
    {
        /// <summary>
        /// Stores the property as its Json.NET text and reads it back from that text.
        /// </summary>
        public static PropertyBuilder<TProperty> AsJsonProperty<TProperty>(this PropertyBuilder<TProperty> propertyBuilder)
        {
            return propertyBuilder.HasConversion(
                value => JsonConvert.SerializeObject(value),
                json => JsonConvert.DeserializeObject<TProperty>(json));
        }
    }
}
