/*
 * Collects the style entries of the reader's style section into the Styles list, in order. It gets
 * them by passing the section and "Style:" to ASSObjectSection and copying each object that the
 * section produces.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ASSParser
{
    class ASSStyleInfo
    {

        private ASSObjectSection objSection;

        private List<ASSObject> styles;
        public List<ASSObject> Styles
        {
            get { return styles; }
        }
        public ASSStyleInfo(ASSFileReader reader)
        {
            styles = new List<ASSObject>();
            objSection = new ASSObjectSection(reader.GetStyleInfoSection(),"Style:");
            foreach (ASSObject style in objSection.AssObjects)
            {
                styles.Add(style);
            }
        }
        

    }
}
