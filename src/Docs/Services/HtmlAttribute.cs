using System;
using System.Collections;
using System.ComponentModel;

namespace Docs.Services
{
    /// <summary>
    /// Represents a single HTML element attribute.
    /// </summary>
    internal class HtmlAttribute
    {

        /// <summary>
        /// The name of this attribute.
        /// </summary>
        protected string mName;

        /// <summary>
        /// The attribute's value.
        /// </summary>
        protected string mValue;

        /// <summary>
        /// Create a new attribute
        /// </summary>
        public HtmlAttribute()
        {
            // The empty value renders as Unnamed=""; set Value to null to get a bare name instead.
            mName = "Unnamed";
            mValue = "";
        }

        /// <summary>
        /// Creates a new attribute with name and value
        /// </summary>
        /// <param name="name">The name of the attribute</param>
        /// <param name="value">The value of the attribute</param>
        public HtmlAttribute(string name, string value)
        {
            this.mName = name;
            this.mValue = value;
        }

        /// <summary>
        /// The name of the attribute.
        /// </summary>
        [Category("General"), Description("The name of the attribute")]
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// The attribute's value.
        /// </summary>
        [Category("General"), Description("The value of the attribute")]
        public string Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        /// <summary>
        /// Outputs this attribute in the format: `Name`="`Value`".
        /// </summary>
        public override string ToString()
        {
            // A null value renders the name alone, as a bare attribute; an empty string still
            // renders name="". ToString does not encode the value, so page output should go
            // through HTML or XHTML.
            if (mValue == null)
                return mName;
            else
                return mName + "=\"" + mValue + "\"";
        }

        /// <summary>
        /// The HTML that represents this attribute.
        /// </summary>
        [Category("Output"), Description("The HTML to represent this attribute")]
        public string HTML
        {
            get
            {
                // Only the value is encoded; the name is written exactly as given.
                if (mValue == null)
                    return mName;
                else
                    return mName + "=\"" + HtmlEncoder.EncodeValue(mValue) + "\"";
            }
        }

        /// <summary>
        /// The XHTML that represents this attribute.
        /// </summary>
        [Category("Output"), Description("The XHTML to represent this attribute")]
        public string XHTML
        {
            get
            {
                if (mValue == null)
                    return mName.ToLower();
                else
                    return mName.ToLower() + "=\"" + HtmlEncoder.EncodeValue(mValue) + "\"";
            }
        }

    }

    /// <summary>
    /// A strongly typed collection of HtmlAttribute objects.
    /// </summary>
    internal class HtmlAttributeCollection : CollectionBase
    {
        /// <summary>
        /// Initializes a new instance of HtmlAttributeCollection
        /// </summary>
        public HtmlAttributeCollection() { }

        /// <summary>
        /// Adds a HtmlAttribute to the end of the collection.
        /// </summary>
        /// <param name="attribute">The HtmlAttribute to be added to the end of the collection.</param>
        public int Add(HtmlAttribute attribute)
        {
            // Duplicate names are not rejected; the name indexer only ever finds the first of
            // them.
            return List.Add(attribute);
        }

        /// <summary>
        /// Adds a HtmlAttribute to the end of the collection.
        /// </summary>
        /// <param name="name">The name of the attribute to be added.</param>
        /// <param name="value">The value of the attribute to be added.</param>
        public HtmlAttribute Add(string name, string value)
        {
            HtmlAttribute attrib = new HtmlAttribute(name, value);
            List.Add(attrib);
            return attrib;
        }

        /// <summary>
        /// Retrieves the HtmlAttribute at a given zero-based index.
        /// </summary>
        /// <param name="index">The zero-based index to get.</param>
        public HtmlAttribute this[int index]
        {
            get { return (HtmlAttribute)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Retrieves a HtmlAttribute by its name.
        /// </summary>
        /// <param name="name">The name of the HtmlAttribute object to be retrieved.</param>
        public HtmlAttribute this[string name]
        {
            get
            {
                // Returns null rather than throwing when no attribute has the name.
                int index = IndexOf(name);

                if (index == -1)
                    return null;

                return this[IndexOf(name)];
            }
        }

        /// <summary>
        /// Returns the zero-based index of the HtmlAttribute whose
        /// Name property matches the value of the name parameter.
        /// </summary>
        /// <param name="name">The name to be searched for.</param>
        public int IndexOf(string name)
        {
            // Linear, case-insensitive search over names where the first match wins, so "Class"
            // finds an attribute named "class". A null search name throws, as does any stored
            // attribute whose Name is null.
            for (int i = 0; i < List.Count; i++)
            {
                if (this[i].Name.ToLower().Equals(name.ToLower())) return i;
            }

            return -1;
        }
    }
}
