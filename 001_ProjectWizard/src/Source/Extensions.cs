using System.Xml.XPath;

namespace ProjectWizard.Source
{
    using System.ComponentModel;
    using System.Reflection;

    static class Extensions
    {
        /// <summary>
        /// Returns the DescriptionAttribute text of an enum value, or its name when there is none.
        /// </summary>
        public static string Description<T>(this T self) where T : struct
        {
            // Name of the enumeration field.
            var field = self.ToString();

            // Get information about the public field.
            FieldInfo info = typeof(T).GetField(field);

            // Get DescriptionAttribute info about the above field info.
            var attribs = info.GetCustomAttributes(typeof(DescriptionAttribute), false);

            // Return whatever was found, or the ToString() of the enumeration.
            if (attribs.Length == 0) return field;

            // Get first attribute (only expecting one at most.) and return its description.
            return ((DescriptionAttribute)attribs[0]).Description;

        }


        // returns the first node of the iterator
        public static XPathNavigator First(this XPathNodeIterator self)
        {
            // Moves onto the first node only when one exists; with an empty iterator Current stays
            // at the starting position.
            if (self.Count > 0) self.MoveNext();
            return self.Current;
        }
    }
}
