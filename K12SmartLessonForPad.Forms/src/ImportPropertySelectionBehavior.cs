/*
 * Makes the SimpleInjector container inject a property only when that property carries the MEF
 * ImportAttribute, whatever the implementation type is.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using SimpleInjector.Advanced;

namespace K12SmartLessonForPad.Forms
{
    class ImportPropertySelectionBehavior : IPropertySelectionBehavior
    {
        public bool SelectProperty(Type implementationType, PropertyInfo prop)
        {
            return prop.GetCustomAttributes(typeof(ImportAttribute)).Any();
        }
    }
}
