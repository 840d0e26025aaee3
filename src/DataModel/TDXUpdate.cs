/*
 * Carries an update progress reply: a list of items, each with a result and a message as
 * attributes.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml;

namespace TDXGui.DataModel
{
    [XmlRoot(ElementName = "UpdateStatus")]
    public class UpdateStatus
    {
        public List<UpdateStatusItem> UpdateStatusList { get; set; }

        public UpdateStatus()
        {
            // Creating the list here keeps UpdateStatusList non-null, including when a document
            // contains no items.
            this.UpdateStatusList = new List<UpdateStatusItem>();
        }
    }

    [XmlRoot(ElementName = "UpdateStatusItem")]
    public class UpdateStatusItem
    {
        [XmlAttribute]
        public string Result { get; set; }
        [XmlAttribute]
        public string Message { get; set; }
    }
}
