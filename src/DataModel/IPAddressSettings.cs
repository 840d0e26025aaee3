/*
 * Holds the address setup of a main unit and two sub units as plain string and flag properties,
 * and lets callers snapshot, compare and list it. The copy constructor takes a snapshot, isEqual
 * compares a current object against such a snapshot property by property, and getListOfIpAddresses
 * flattens the twelve IP strings into one list. Nothing here validates or parses a value; each one
 * is stored and compared exactly as given.
 */
using System.Collections.Generic;

namespace TDXGui.DataModel
{
    public class IPAddressSettings
    {
        #region Constructor
        /// <summary>
        /// Leaves every string null and every flag false until the caller sets them.
        /// </summary>
        public IPAddressSettings()
        {
            
        }
        // Copy constuctor
        public IPAddressSettings(IPAddressSettings operand)
        {
            // Copies all 34 properties one by one. Strings are immutable, so the copy shares no
            // changeable state with operand, and editing either one afterwards leaves the other
            // unchanged. A null operand throws NullReferenceException here. A property added to
            // the class is only copied and compared if it is also added here and in isEqual.
            MainLink1IP         = operand.MainLink1IP;
            MainLink1SubNet     = operand.MainLink1SubNet;
            MainLink2IP         = operand.MainLink2IP;
            MainLink2SubNet     = operand.MainLink2SubNet;
            MainAux1Present     = operand.MainAux1Present;
            MainAux1IP          = operand.MainAux1IP;
            MainAux1SubNet      = operand.MainAux1SubNet;
            MainAux2Present     = operand.MainAux2Present;
            MainAux2IP          = operand.MainAux2IP;
            MainAux2SubNet      = operand.MainAux2SubNet;

            Sub1Link1IP         = operand.Sub1Link1IP;
            Sub1Link1SubNet     = operand.Sub1Link1SubNet;
            Sub1Link2IP         = operand.Sub1Link2IP;
            Sub1Link2SubNet     = operand.Sub1Link2SubNet;
            Sub1Aux1Present     = operand.Sub1Aux1Present;
            Sub1Aux1IP          = operand.Sub1Aux1IP;
            Sub1Aux1SubNet      = operand.Sub1Aux1SubNet;
            Sub1Aux2Present     = operand.Sub1Aux2Present;
            Sub1Aux2IP          = operand.Sub1Aux2IP;
            Sub1Aux2SubNet      = operand.Sub1Aux2SubNet;

            Sub2Link1IP         = operand.Sub2Link1IP;
            Sub2Link1SubNet     = operand.Sub2Link1SubNet;
            Sub2Link2IP         = operand.Sub2Link2IP;
            Sub2Link2SubNet     = operand.Sub2Link2SubNet;
            Sub2Aux1Present     = operand.Sub2Aux1Present;
            Sub2Aux1IP          = operand.Sub2Aux1IP;
            Sub2Aux1SubNet      = operand.Sub2Aux1SubNet;
            Sub2Aux2Present     = operand.Sub2Aux2Present;
            Sub2Aux2IP          = operand.Sub2Aux2IP;
            Sub2Aux2SubNet      = operand.Sub2Aux2SubNet;

            Sub1Present         = operand.Sub1Present;
            Sub2Present         = operand.Sub2Present;

            DefaultGatewayLink  = operand.DefaultGatewayLink;

            IsSwitchedNetwork   = operand.IsSwitchedNetwork;
        }
        #endregion

        #region Properties
        
        /// <summary>
        /// Stored as free text; nothing in this class checks that it names one of the links below.
        /// </summary>
        public string DefaultGatewayLink { get; set; }
        public bool IsSwitchedNetwork { get; set; }

        public string MainLink1IP { get; set; }
        public string MainLink1SubNet { get; set; }
        public string MainLink2IP { get; set; }
        public string MainLink2SubNet { get; set; }
        /// <summary>
        /// Each aux IP and subnet is kept, copied and compared even when its Present flag is false.
        /// </summary>
        public bool MainAux1Present { get; set; }
        public string MainAux1IP { get; set; }
        public string MainAux1SubNet { get; set; }
        public bool MainAux2Present { get; set; }
        public string MainAux2IP { get; set; }
        public string MainAux2SubNet { get; set; }

        public string Sub1Link1IP { get; set; }
        public string Sub1Link1SubNet { get; set; }
        public string Sub1Link2IP { get; set; }
        public string Sub1Link2SubNet { get; set; }
        public bool Sub1Aux1Present { get; set; }
        public string Sub1Aux1IP { get; set; }
        public string Sub1Aux1SubNet { get; set; }
        public bool Sub1Aux2Present { get; set; }
        public string Sub1Aux2IP { get; set; }
        public string Sub1Aux2SubNet { get; set; }

        public string Sub2Link1IP { get; set; }
        public string Sub2Link1SubNet { get; set; }
        public string Sub2Link2IP { get; set; }
        public string Sub2Link2SubNet { get; set; }
        public bool Sub2Aux1Present { get; set; }
        public string Sub2Aux1IP { get; set; }
        public string Sub2Aux1SubNet { get; set; }
        public bool Sub2Aux2Present { get; set; }
        public string Sub2Aux2IP { get; set; }
        public string Sub2Aux2SubNet { get; set; }

        /// <summary>
        /// These presence flags do not filter getListOfIpAddresses, which still returns the sub
        /// unit addresses when a flag is false.
        /// </summary>
        public bool Sub1Present { get; set; }
        public bool Sub2Present { get; set; }
        #endregion

        // Equality
        public bool isEqual(IPAddressSettings operand)
        {
            // Uses string ==, which compares content ordinally and treats two nulls as equal but
            // null and empty as different, so an unset field and an empty one count as a change.
            // All 34 properties are checked. Equals and GetHashCode are not overridden, so
            // object.Equals and collections still compare by reference. A null operand throws.
            if ((MainLink1IP == operand.MainLink1IP) &&
                (MainLink1SubNet == operand.MainLink1SubNet) &&
                (MainLink2IP == operand.MainLink2IP) &&
                (MainLink2SubNet == operand.MainLink2SubNet) &&
                (MainAux1Present == operand.MainAux1Present) &&
                (MainAux1IP == operand.MainAux1IP) &&
                (MainAux1SubNet == operand.MainAux1SubNet) &&
                (MainAux2Present == operand.MainAux2Present) &&
                (MainAux2IP == operand.MainAux2IP) &&
                (MainAux2SubNet == operand.MainAux2SubNet) &&
                (Sub1Link1IP == operand.Sub1Link1IP) &&
                (Sub1Link1SubNet == operand.Sub1Link1SubNet) &&
                (Sub1Link2IP == operand.Sub1Link2IP) &&
                (Sub1Link2SubNet == operand.Sub1Link2SubNet) &&
                (Sub1Aux1Present == operand.Sub1Aux1Present) &&
                (Sub1Aux1IP == operand.Sub1Aux1IP) &&
                (Sub1Aux1SubNet == operand.Sub1Aux1SubNet) &&
                (Sub1Aux2Present == operand.Sub1Aux2Present) &&
                (Sub1Aux2IP == operand.Sub1Aux2IP) &&
                (Sub1Aux2SubNet == operand.Sub1Aux2SubNet) &&
                (Sub2Link1IP == operand.Sub2Link1IP) &&
                (Sub2Link1SubNet == operand.Sub2Link1SubNet) &&
                (Sub2Link2IP == operand.Sub2Link2IP) &&
                (Sub2Link2SubNet == operand.Sub2Link2SubNet) &&
                (DefaultGatewayLink == operand.DefaultGatewayLink) &&
                (IsSwitchedNetwork == operand.IsSwitchedNetwork) &&
                (Sub2Aux1Present == operand.Sub2Aux1Present) &&
                (Sub2Aux1IP == operand.Sub2Aux1IP) &&
                (Sub2Aux1SubNet == operand.Sub2Aux1SubNet) && 
                (Sub2Aux2Present == operand.Sub2Aux2Present) &&
                (Sub2Aux2IP == operand.Sub2Aux2IP) &&
                (Sub2Aux2SubNet == operand.Sub2Aux2SubNet) &&
                (Sub1Present == operand.Sub1Present) &&
                (Sub2Present == operand.Sub2Present))
            {
                return true;
            }
            return false;
        }

        public List<string> getListOfIpAddresses()
        {
            // Builds a new list on each call, so changing it does not touch these settings. The
            // order is fixed: main, sub 1, sub 2, each as link 1, link 2, aux 1, aux 2, for twelve
            // entries, so index 5 is Sub1Link2IP. Unset addresses appear as null entries, and
            // subnets are left out.
            return new List<string> { MainLink1IP, MainLink2IP, MainAux1IP, MainAux2IP,
                                      Sub1Link1IP, Sub1Link2IP, Sub1Aux1IP, Sub1Aux2IP,
                                      Sub2Link1IP, Sub2Link2IP, Sub2Aux1IP, Sub2Aux2IP };
        }


    }
}
