/*
 * Reflection helpers that copy values between objects by property. CopyPropertiesFrom pairs public
 * properties by identical name and type. MatchPropertiesFrom instead follows a
 * MatchParentAttribute on each target property to the source property it names.
 * IntegrationFileClient uses CopyPropertiesFrom to clone an IntegrationFile into its subclass.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Synchro.ATMS.Integration.API
{
    public static class ObjectExtensionMethods
    {
        /// <summary>
        /// Copies properties from one object to another.
        /// </summary>
        /// <param name="self"></param>
        /// <param name="parent"></param>
        public static void CopyPropertiesFrom(this Object self, Object parent)
        {
            PropertyInfo[] parentProperties = parent.GetType().GetProperties();
            PropertyInfo[] childProperties = self.GetType().GetProperties();

            foreach (var parentProperty in parentProperties)
            {
                foreach (var childProperty in childProperties)
                {
                    // Types must be identical, so an int value is not copied into an int?
                    // property, and read-only target properties are skipped. The break ends the
                    // search once one target has been set for this source property.
                    if (parentProperty.Name == childProperty.Name && parentProperty.PropertyType == childProperty.PropertyType && childProperty.CanWrite)
                    {
                        childProperty.SetValue(self, parentProperty.GetValue(parent));
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Placed on a target property to name the source property that MatchPropertiesFrom reads
        /// from, for example [MatchParent("Id")].
        /// </summary>
        [AttributeUsage(AttributeTargets.Property)]
        public class MatchParentAttribute : System.Attribute
        {
            public readonly string ParentPropertyName;
            public MatchParentAttribute(string parentPropertyName)
            {
                this.ParentPropertyName = parentPropertyName;
            }
        }

        /// <summary>
        /// Matches the properties from one object to another. Matching is done using attributes.
        /// </summary>
        /// <param name="self"></param>
        /// <param name="parent"></param>
        public static void MatchPropertiesFrom(this Object self, Object parent)
        {
            // Discover all the properties and attributes 
            PropertyInfo[] selfProperties = self.GetType().GetProperties();
            foreach (var property in selfProperties)
            {
                // Inherited attributes are included here, but the type check below accepts only
                // MatchParentAttribute itself, not a subclass of it.
                Object[] attributes = property.GetCustomAttributes(typeof(MatchParentAttribute), true);
                bool matchParent = false;
                MatchParentAttribute matchAttribute = null;
                foreach (var attribute in attributes)
                {
                    if (attribute.GetType() == typeof(MatchParentAttribute))
                    {
                        matchParent = true;
			matchAttribute = (MatchParentAttribute)attribute;
                        break;
                    }
                }
                if (matchParent)
                {
                    PropertyInfo[] parentProperties = parent.GetType().GetProperties();
                    Object parentValue = null;
                    foreach (var parentProperty in parentProperties)
                    {
                        // There is no break, so if several source properties match, the last one
                        // read wins.
                        if (parentProperty.Name == matchAttribute.ParentPropertyName && parentProperty.PropertyType == property.PropertyType)
                        {
                            parentValue = parentProperty.GetValue(parent);
                        }
                    }
                    // This runs even when no source property matched. In that case parentValue is
                    // still null and overwrites the target's current value.
                    property.SetValue(self, parentValue);
                }
            }
        }
    }
}
