/*
 * Keeps logical channel numbers per service and blocks duplicates. Each LCNService validates its
 * Lcn and HDLcn in the setters and asks its parent LCNServiceList whether another entry already
 * holds the number. The parent link is not set when items are added. InitList must run once the
 * list is filled, or the duplicate checks are skipped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using TDXGui;

namespace TDXGui.DataModel
{
    public class LCNServiceList
    {
        public string EnableHDLcn { get; set; }
        public List<LCNService> LCNServices { get; set; }

        public LCNServiceList()
        {
            LCNServices = new List<LCNService>();
        }  // C'tor

        public void InitList()
        {
            foreach (LCNService LcnService in LCNServices)
            {
                LcnService.parentlist = this;
            }
        }   // InitList

        /// <summary>
        /// Searches every entry other than the one asking, compared by Equals, for the same Lcn
        /// string. The exact string comparison means "5" and "05" do not clash.
        /// </summary>
        public bool IsUsedLCN(LCNService _isLcnServiceUsed, string _lcn)
        {
            foreach (LCNService LcnService in LCNServices)
            {
                if ((LcnService.Lcn == _lcn) && (!_isLcnServiceUsed.Equals(LcnService)))
                    return true;
            }

            return false;
        }   // IsUsedLCN

        /// <summary>
        /// Same search over HDLcn only, so one number may appear once as an Lcn and once as an
        /// HDLcn.
        /// </summary>
        public bool IsUsedHDLCN(LCNService _isLcnServiceUsed, string _lcn)
        {
            foreach (LCNService LcnService in LCNServices)
            {
                if ((LcnService.HDLcn == _lcn) && (!_isLcnServiceUsed.Equals(LcnService)))
                    return true;
            }

            return false;
        }   // IsUsedHDLCN

    }   // class

    public class LCNService
    {
        [XmlAttribute]
        public string Sid { get; set; }
        string _lcn;
        string _hdlcn;
        /// <summary>
        /// Set by InitList; while it is null, the setters skip the duplicate check.
        /// </summary>
        public LCNServiceList parentlist;

        [XmlAttribute]
        public string Lcn
        {
            get
            {
                return _lcn;
            }
            // An empty string is stored without checks and clears the number. Otherwise the value
            // must be a whole number from 0 to 1024. 0 may be shared, but any other number already
            // held by another entry throws LCN_InUse. A null value fails the number test, and a
            // rejected value leaves the old one in place.
            set
            {

                // Tjecks to find wrong lcns
                if (value != "")
                {
                    int ix;
                    if (!int.TryParse(value, out ix))
                    {
                        PrineriaResources _triaxresources = new PrineriaResources();
                        throw new ValidationException(_triaxresources.Get("LCN_NotANumberError"));
                    }
                    if ((ix < 0) || (ix > 1024))
                    {
                        PrineriaResources _triaxresources = new PrineriaResources();
                        throw new ValidationException(_triaxresources.Get("LCN_RangeError"));
                    }
                    if (parentlist != null)
                    {
                        if ((parentlist.IsUsedLCN(this, value)) && (ix != 0))
                        {
                            PrineriaResources _triaxresources = new PrineriaResources();
                            throw new ValidationException(_triaxresources.Get("LCN_InUse"));
                        }
                    }
                }
                _lcn = value;
            }   // set
        }   // Lcn

        [XmlAttribute]
        public string HDLcn
        {
            get
            {
                return _hdlcn;
            }
            // Same rules as Lcn, checked only against the other HDLcn values.
            set
            {
                // Tjecks to find wrong hdlcns
                if (value != "")
                {
                    int ix;

                    if (!int.TryParse(value, out ix))
                    {
                        PrineriaResources _triaxresources = new PrineriaResources();
                        throw new ValidationException(_triaxresources.Get("LCN_NotANumberError"));
                    }
                    if ((ix < 0) || (ix > 1024))
                    {
                        PrineriaResources _triaxresources = new PrineriaResources();
                        throw new ValidationException(_triaxresources.Get("LCN_RangeError"));
                    }
                    if (parentlist != null)
                    {
                        if ((parentlist.IsUsedHDLCN(this, value)) && (ix != 0))
                        {
                            PrineriaResources _triaxresources = new PrineriaResources();
                            throw new ValidationException(_triaxresources.Get("LCN_InUse"));
                        }
                    }
                }

                _hdlcn = value;
            }   // set
        }   // HDLcn

        public string Name { get; set; }

        /// <summary>
        /// Numeric form of Lcn. An empty, null or unparsable value gives 0, the same as a real 0.
        /// </summary>
        public int LcnINT
        {
            get
            {
                int ix;
                if (!int.TryParse(_lcn, out ix))
                {
                    return 0;
                }
                return ix;
            }
        }   // LcnINT
    }   // class

}   // TDXGui.DataModel
