/*
 * Holds a postal address as a set of named string components (Name1, Name2, Street, HouseNumber,
 * ZIPCode, POBox, City, Region, Country). It can start empty or be filled from an XML recognition
 * node, a datapool field or an AddressSerializationResult. Every constructor path stores
 * components through SetComponent, which replaces a component with the same name or appends a new
 * one. Comparison looks only at Street, HouseNumber, ZIPCode, POBox and City. It strips everything
 * but letters and digits, treats an empty side as a match and accepts one value containing the
 * other.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Xml;


using DrabeTix.Data.Xml;


namespace Bob
{
    public class BobAddressResult : BobStringSetResult
    {
        #region Address components

        /// <summary>
        /// These names are also the switch labels in the XML constructor and the keys into datapool
        /// sub-fields; sCategory and sEngine are not in AddressComponentNames, so no constructor
        /// here creates them.
        /// </summary>
        public const string sName1 = "Name1";
        public const string sName2 = "Name2";
        public const string sStreet = "Street";
        public const string sHouseNumber = "HouseNumber";
        public const string sZIPCode = "ZIPCode";
        public const string sPOBox = "POBox";
        public const string sCity = "City";
        public const string sRegion = "Region";
        public const string sCountry = "Country";
        public const string sCategory = "Category";
        public const string sEngine = "Engine";

        #endregion

        #region Constructors

        /// <summary>
        /// The order matters: the XML constructor visits names in this order, and ToString,
        /// GetHashCode and AddressContentLength all walk it the same way.
        /// </summary>
        public static string[] AddressComponentNames = new[] { sName1, sName2, sStreet, sHouseNumber, sZIPCode, sPOBox, sCity, sRegion, sCountry };

        /// <summary>
        /// Empty result with all components empty.
        /// </summary>
        public BobAddressResult()
            : base(AddressComponentNames)
        {
        }

        public BobAddressResult(string name)
            : base(name, AddressComponentNames)
        {
        }

        /// <summary>
        /// Rebuilds an address from the serialized form that ToSerializationResult produces.
        /// </summary>
        public BobAddressResult(AddressSerializationResult result)
            : base(result, AddressComponentNames)
        {
        }

        /// <summary>
        /// Takes an XML node like this:
        /// <Recipient>
        ///     <confidence />
        ///     <box>1712 3222 1000 600</box>
        ///     <address>
        ///         <recipient>
        ///             <nameline>SAMPLE COMPANY AG</nameline>
        ///         </recipient>
        ///         <deliveryaddress>
        ///             <deliveryname>Sample Street 1</deliveryname>
        ///             <persontitle>Mr. Sample Tel.</persontitle>
        ///             <country>Germany</country>
        ///             <zipcode>
        ///                 <accountID>12345678</accountID>
        ///                 <zipcode>12345</zipcode>
        ///             </zipcode>
        ///             <place>Sampletown</place>
        ///         </deliveryaddress>
        ///     </address>
        ///     <receiver>
        ///         <organization>SAMPLE TRADING GMBH</organization>
        ///         <organizationalunit>Mr. X.
        ///         <receiver>J. Doe</receiver>
        ///         </organizationalunit>
        ///     </receiver>
        /// </Recipient>
        /// </summary>
        public BobAddressResult(XmlNode node, int pageNo)
            : base(AddressComponentNames)
        {
            // Each name starts as an empty component, replaced where a case finds a tag; Name2 and
            // Country have no lookup and are stored empty.
            foreach (var componentName in AddressComponentNames)
            {
                var component = new BobStringResult(componentName);
                switch (componentName)
                {
                    case sName1:
                        // Looks for a child named nameline, then recipient, and uses the InnerText
                        // of the first one found.
                        component = CreateAddressComponent(componentName, node, pageNo, "nameline", "recipient");
                        break;

                    case sName2:
                        break;

                    case sStreet:
                        {
                            component = CreateAddressComponent(componentName, node, pageNo, "streetname", "deliveryname");
                            var pOBox = new BobStringResult(sPOBox);
                            var houseNumber = new BobStringResult(sHouseNumber);
                            // A street text of pobox or postfach (any case) means the number
                            // belongs to a post box: the street is blanked and
                            // streetnumber/deliverynumber goes to POBox, e.g. "Postfach" with
                            // "123" gives Street "", POBox "123", HouseNumber empty; otherwise the
                            // number becomes HouseNumber.
                            if (component.Value.ToLower() == "pobox" || component.Value.ToLower() == "postfach")
                            {
                                component.Value = "";
                                pOBox = CreateAddressComponent(sPOBox, node, pageNo, "streetnumber", "deliverynumber");
                            }
                            else
                            {
                                houseNumber = CreateAddressComponent(sHouseNumber, node, pageNo, "streetnumber", "deliverynumber");
                            }
                            // Both are stored on every pass, so whichever was not found is
                            // replaced by an empty component.
                            SetComponent(pOBox);
                            SetComponent(houseNumber);
                        }
                        break;

                    // Street comes earlier in AddressComponentNames and has already stored
                    // HouseNumber and POBox; continue skips the SetComponent below, which would
                    // otherwise overwrite them with empty components.
                    case sHouseNumber:
                        continue;

                    case sPOBox:
                        continue;

                    case sZIPCode:
                        component = CreateAddressComponent(componentName, node, pageNo, "zipcode", "zipcode");
                        break;

                    case sCity:
                        component = CreateAddressComponent(componentName, node, pageNo, "city", "postoffice");
                        break;

                    case sRegion:
                        // Only usstate supplies a value unless a child literally named dummyTag
                        // exists.
                        component = CreateAddressComponent(componentName, node, pageNo, "dummyTag", "usstate");
                        break;
                }
                SetComponent(component);
            }
            PageNumber = pageNo;

            // The box text is four space-separated integers mapped to Rectangle(x, y, width,
            // height), e.g. "1712 3222 1000 600" gives X 1712, Y 3222, width 1000, height 600;
            // without a box node the zone is all zeros, and fewer than four parts or a non-integer
            // part throws.
            var boxNode = node.SelectSingleNode("box/text()");
            var boxPoints = boxNode != null
                ? boxNode.Value.Split(new[] { ' ' })
                : new[] { "0", "0", "0", "0" };
            this.Zone = new Rectangle(int.Parse(boxPoints[0]), int.Parse(boxPoints[1]), int.Parse(boxPoints[2]), int.Parse(boxPoints[3]));

            // A missing confidence node gives 0; a non-integer text throws.
            var confidenceNode = node.SelectSingleNode("confidence/text()");
            this.Confidence = confidenceNode != null
                ? int.Parse(confidenceNode.Value)
                : 0;
        }

        public BobAddressResult(
            IField datapoolfield)
            : this()
        {
            // this() has already created the standard empty components; each is filled from the
            // sub-field of the same name, and components without one stay empty.
            foreach (var component in this.Components)
            {
                var field = datapoolfield.Fields[component.Name];
                if (field != null)
                {
                    component.Name = field.Name;
                    // Source page numbers are lowered by one, e.g. page 1 becomes 0; a field with
                    // no source gets -1.
                    component.PageNumber = field.Sources.Count == 0 ? -1 : field.Sources[0].PageNumber - 1;
                    component.Zone = field.Zone;
                    component.Confidence = field.Confidence;
                    component.Value = field.Value;
                    // The __RawValue annotation, when present, supplies RawResult.
                    var annotation = field.Annotations["__RawValue"];
                    if (annotation != null)
                    {
                        component.RawResult = annotation.Value;
                    }
                }
            }
        }

        #endregion Constructors

        #region Set Components 

        /// <summary>
        /// Replaces the first component with the same name, keeping its position; an unknown name
        /// is appended by rebuilding the array, so Components grows by one.
        /// </summary>
        public override void SetComponent(
            BobStringResult component)
        {
            for (int i = 0; i < Components.Length; i++)
            {
                if (this.Components[i].Name == component.Name)
                {
                    this.Components[i] = component;
                    return;
                }
            }
            var list = this.Components.ToList();
            list.Add(component);
            this.Components = list.ToArray();
        }

        /// <summary>
        /// Only the first component with that name gets the zone; an unknown name is ignored,
        /// unlike SetComponent, which appends.
        /// </summary>
        public void SetComponentZone(string componentName, Rectangle zone)
        {
            for (int i = 0; i < Components.Length; i++)
            {
                if (this.Components[i].Name == componentName)
                {
                    this.Components[i].Zone = zone;
                    return;
                }
            }
        }

        /// <summary>
        /// Sets the component, possibly adds the component to the collection of components.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value">The new value of the component</param>
        /// <param name="pageNo">The page number where the component was found</param>
        /// <param name="bounds">The position on the page</param>
        public void SetComponent(
            string name,
            string value,
            int pageNo,
            Rectangle? bounds = null)
        {
            this.SetComponent(CreateAddressComponent(name, value, pageNo, bounds));
        }

        #endregion

        #region Create components

        /// <summary>
        /// A null bounds becomes Rectangle.Empty.
        /// </summary>
        private BobStringResult CreateAddressComponent(
            string name,
            string value,
            int pageNo,
            Rectangle? bounds = null)
        {
            return new BobStringResult(name, value, pageNo, bounds == null ? Rectangle.Empty : bounds.Value);
        }

        /// <summary>
        /// Tags are looked up as direct child names of node; if neither matches, the component is
        /// built from the name alone, so pageNo and bounds are not applied.
        /// </summary>
        private BobStringResult CreateAddressComponent(
            string name,
            XmlNode node,
            int pageNo,
            string worldTag,
            string usTag,
            Rectangle? bounds = null)
        {
            // According to the requirement, the Address results need language specific tags..
            // because some tag are the same..
            var subnode = node.SelectSingleNode(worldTag);
            subnode = subnode ?? node.SelectSingleNode(usTag);

            if (subnode == null)
            {
                return new BobStringResult(name);
            }

            var value = subnode?.InnerText;

            return new BobStringResult(name, value, pageNo, bounds == null ? Rectangle.Empty : bounds.Value);
        }

        #endregion

        #region Get Components
        /// <summary>
        /// Both a missing component and a null value give "", so the comparison and length helpers
        /// below always get a string.
        /// </summary>
        public string GetAddressComponent(string componentName)
        {
            return GetComponent(componentName)?.Value ?? "";
        }
        #endregion

        #region Equals & equality
        /// <summary>
        /// A blank side after stripping counts as a match, so a missing ZIP on either address does
        /// not block equality. Otherwise the sides must be equal or one must contain the other,
        /// ignoring case. For example, "Main St. 1" strips to "MainSt1", which is found inside
        /// "mainst1extra", so the result is true.
        /// </summary>
        private bool IsAddressComponentEmptyOrMatches(
            string componentName, BobAddressResult that)
        {
            var left = StripToLettersNumbers(GetAddressComponent(componentName));
            if (string.IsNullOrWhiteSpace(left))
            {
                return true;
            }
            var right = StripToLettersNumbers(that.GetAddressComponent(componentName));
            if (string.IsNullOrWhiteSpace(right))
            {
                return true;
            }
            return left.Equals(right, StringComparison.InvariantCultureIgnoreCase)
                   || left.IndexOf(right, StringComparison.InvariantCultureIgnoreCase) > -1
                   || right.IndexOf(left, StringComparison.InvariantCultureIgnoreCase) > -1;
        }

        /// <summary>
        /// Keeps letters, digits and surrogate halves so characters outside the basic plane
        /// survive; spaces and punctuation are dropped, e.g. "12-34 A" becomes "1234A".
        /// </summary>
        private string StripToLettersNumbers(string str)
        {
            return new string(str
                .Where(c => char.IsLetterOrDigit(c) || char.IsSurrogate(c))
                .ToArray());
        }

        /// <summary>
        /// Counts the same characters StripToLettersNumbers keeps, without building a string.
        /// </summary>
        private int StripedToLettersNumbersLength(string str)
        {
            return str.Where(c => char.IsLetterOrDigit(c) || char.IsSurrogate(c)).Count();
        }

        /// <summary>
        /// Objects that are not addresses, including null, go to base.Equals; for addresses, only
        /// the listed components decide, so names, Region and Country never affect the result.
        /// </summary>
        private bool IsEqualTo(object obj, params string[] ComponentsToCompare)
        {
            if (obj is BobAddressResult)
            {
                var that = obj as BobAddressResult;
                return ComponentsToCompare.All(c => IsAddressComponentEmptyOrMatches(c, that));
            }
            else
            {
                return base.Equals(obj);
            }
        }

        private static string[] addressEqualityComponents = new[] { sStreet, sHouseNumber, sZIPCode, sPOBox, sCity };

        public override bool Equals(object obj)
        {
            return IsEqualTo(obj, addressEqualityComponents);
        }

        public bool IsTheSameAddress(BobAddressResult anotherAddressResult)
        {
            return IsEqualTo(anotherAddressResult, addressEqualityComponents);
        }

        /// <summary>
        /// The hash is taken over all nine component values, concatenated in AddressComponentNames
        /// order.
        /// </summary>
        public override int GetHashCode()
        {
            return string.Concat(AddressComponentNames.Select(c => GetAddressComponent(c) ?? "")).GetHashCode();
        }

        #endregion

        #region Properties
        /// <summary>
        /// Sums letters, digits and surrogates over all components, e.g. Street "Main St." (6) and
        /// City "Bern" (4) give 10.
        /// </summary>
        public int AddressContentLength()
        {
            return AddressComponentNames.Sum(c => StripedToLettersNumbersLength(GetAddressComponent(c)));
        }
        #endregion

        #region Overridden Methods

        public override SerializationResult ToSerializationResult()
        {
            return new AddressSerializationResult(this);
        }

        /// <summary>
        /// Non-blank components are joined in AddressComponentNames order, e.g. Street "Main St",
        /// HouseNumber "5", City "Bern" give "Main St, 5, Bern".
        /// </summary>
        public override string ToString()
        {
            return String.Join(", ",
                               AddressComponentNames.Select(
                                   c => GetAddressComponent(c)).Where(a => !string.IsNullOrWhiteSpace(a)));
        }

        #endregion
    }
}
