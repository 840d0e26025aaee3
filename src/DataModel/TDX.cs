/*
 * Defines the command envelope exchanged as XML. A TDXRequest carries a command, a list of
 * parameters and a spec string. A TDXResponse returns a result string and an error object.
 * Enum-typed values are hidden from the serializer and written as integer attributes through the
 * CMD32 and Code32 wrappers. TDXSpecList and XMLSpec describe a list of configuration spec entries
 * with dates and notes.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace TDXGui.DataModel
{
    [XmlRoot(ElementName = "TDXRequest")]
    public class TDXRequest
    {
        /// <summary>
        /// Serialization goes through CMD32, which writes the enum's underlying number under the
        /// name "CMD". Reading casts the number back without checking it, so an unknown number
        /// yields an unnamed enum value and does not throw.
        /// </summary>
        [XmlIgnore]
        public Commands CMD { get; set; }

        [XmlAttribute("CMD")]
        public int CMD32
        {
            get
            {
                return (int)CMD;
            }
            set
            {
                CMD = (Commands)value;
            }
        }
        /// <summary>
        /// Each Param can carry up to six identify/value pairs as attributes. Pairs left null are
        /// omitted by XmlSerializer, so unused slots add nothing to the XML.
        /// </summary>
        public List<Param> Params  { get; set; }
        public string XMLSpec { get; set; }

        public TDXRequest()
        {
            this.Params = new List<Param>();
        }
    }

    public class Param
    {
        [XmlAttribute]
        public string Identify { get; set; }
        [XmlAttribute]
        public string Value { get; set; }
        [XmlAttribute]
        public string Identify1 { get; set; }
        [XmlAttribute]
        public string Value1 { get; set; }
        [XmlAttribute]
        public string Identify2 { get; set; }
        [XmlAttribute]
        public string Value2 { get; set; }
        [XmlAttribute]
        public string Identify3 { get; set; }
        [XmlAttribute]
        public string Value3 { get; set; }
        [XmlAttribute]
        public string Identify4 { get; set; }
        [XmlAttribute]
        public string Value4 { get; set; }
        [XmlAttribute]
        public string Identify5 { get; set; }
        [XmlAttribute]
        public string Value5 { get; set; }
    }



    [XmlRoot(ElementName = "TDXResponse")]
    public class TDXResponse
    {
        [XmlIgnore]
        public Commands CMD { get; set; }

        [XmlAttribute("CMD")]
        public int CMD32
        {
            get
            {
                return (int)CMD;
            }
            set
            {
                CMD = (Commands)value;
            }
        }

        public string Result { get; set; }
        public ErrorObject Error { get; set; }

        public TDXResponse()
        {
            // Error is pre-created, so response.Error.Code can be read without a null check when
            // the reply has no Error element. It then holds the enum value for zero.
            this.Error = new ErrorObject();
        }
    }

    public class ErrorObject
    {
        [XmlIgnore]
        public ErrorCode Code { get; set; }

        /// <summary>
        /// Same pattern as CMD32: Code is ignored, and its number is written and read as the "Code"
        /// attribute, with no range check on read.
        /// </summary>
        [XmlAttribute("Code")]
        public int Code32
        {
            get
            {
                return (int)Code;
            }
            set
            {
                Code = (ErrorCode)value;
            }
        }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Has no XmlRoot, so the root element takes the class name. The list starts empty, and
    /// Notifications is a single string.
    /// </summary>
    public class TDXSpecList
    {
        public List<XMLSpec> XMLSpecs
        {
            get;
            set;
        }

        public string Notifications
        {
            get;
            set;
        }

        public TDXSpecList()
        {
            this.XMLSpecs = new List<XMLSpec>();
        }
    }
    public class XMLSpec
    {

        /// <summary>
        /// Only Active is an attribute. FileName, the two date strings and Note are written as
        /// child elements.
        /// </summary>
        [XmlAttribute]
        public bool Active
        {
            get;
            set;
        }

        public string FileName
        {
            get;
            set;
        }

        public string Dateconfig
        {
            get;
            set;
        }

        public string Datecalib
        {
            get;
            set;
        }

        public string Note
        {
            get;
            set;
        }
    }
}
