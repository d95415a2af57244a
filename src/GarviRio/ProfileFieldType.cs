/*
 * Wraps a single ProfileFieldTypeEnum value so it can be shown with a readable label and compared
 * by value, and supplies fixed catalogs of which types are offered in each context. Every static
 * catalog, and Default, builds new instances on each access, each holding one enum value.
 * DisplayName turns that value into text. Equals and GetHashCode look only at Type, so instances
 * taken from different catalogs match whenever they share an enum value.
 * GetCustomFieldAndColumnTypes differs from the other catalogs: it returns raw enum values in a
 * List rather than wrapper instances.
 */
using System;
using System.Collections.Generic;

namespace GarviRio
{
    /// <summary>
    /// Value-like wrapper whose only state is Type; two instances are interchangeable exactly when
    /// their Type values match.
    /// </summary>
    public class ProfileFieldType
    {
        /// <summary>
        /// Leaves Type at default(ProfileFieldTypeEnum), so DisplayName only succeeds afterwards if
        /// that default value has a case in the switch or Type is assigned first.
        /// </summary>
        public ProfileFieldType()
        {
        }

        public ProfileFieldType(ProfileFieldTypeEnum type)
        {
            Type = type;
        }

        /// <summary>
        /// Settable, and GetHashCode is derived from it, so changing Type on an instance already
        /// used as a dictionary key or stored in a hash set makes that entry unreachable by lookup.
        /// </summary>
        public ProfileFieldTypeEnum Type { get; set; }

        /// <summary>
        /// Computed on every read rather than stored, so it always reflects the current Type; any
        /// enum value without a case, including an integer cast to the enum that matches no member,
        /// ends in the exception at the bottom.
        /// </summary>
        public string DisplayName
        {
            get
            {
                // A member added to ProfileFieldTypeEnum needs a case here before it is put in any
                // catalog, otherwise reading DisplayName on that entry throws.
                switch (Type)
                {
                    case ProfileFieldTypeEnum.@string:
                        return "String";
                    case ProfileFieldTypeEnum.amount:
                        return "Amount";
                    case ProfileFieldTypeEnum.barcode:
                        return "Barcode";
                    case ProfileFieldTypeEnum.business_entity:
                        // The label does not follow the member name: business_entity is shown as
                        // "Entity String".
                        return "Entity String";
                    case ProfileFieldTypeEnum.@class:
                        return "Classification";
                    case ProfileFieldTypeEnum.currency:
                        return "Currency";
                    case ProfileFieldTypeEnum.date:
                        return "Date";
                    case ProfileFieldTypeEnum.@decimal:
                        return "Decimal";
                    case ProfileFieldTypeEnum.amount_block:
                        return "Amount block";
                    case ProfileFieldTypeEnum.invoice_partners:
                        return "Invoice partners";
                    case ProfileFieldTypeEnum.string_list:
                        return "String list";
                    case ProfileFieldTypeEnum.table:
                        return "Table";
                    case ProfileFieldTypeEnum.swiss_qr_code:
                        return "Swiss QR code";
                    case ProfileFieldTypeEnum.india_qr_code:
                        return "India QR code";
                    case ProfileFieldTypeEnum.portuguese_qr_code:
                        return "Portuguese QR code";
                    case ProfileFieldTypeEnum.itemqualifier:
                        return "ItemQualifier";
                    case ProfileFieldTypeEnum.unit:
                        return "Unit";
                    case ProfileFieldTypeEnum.unitamount:
                        return "UnitAmount";
                    case ProfileFieldTypeEnum.description:
                        return "Description";
                    case ProfileFieldTypeEnum.snapmatch:
                        return "SnapMatch";
                    case ProfileFieldTypeEnum.entityattributes:
                        return "EntityAttributes";
                    case ProfileFieldTypeEnum.entityextractor:
                        return "EntityExtractor";
                    case ProfileFieldTypeEnum.entitymatcher:
                        return "EntityMatcher";
                    case ProfileFieldTypeEnum.strong_indicator_extractor:
                        return "Strong Indicator Extractor";
                    case ProfileFieldTypeEnum.entity_linker:
                        return "Entity Linker";
                    case ProfileFieldTypeEnum.address:
                        // The member address is labelled "Address block", not just "Address".
                        return "Address block";
                    case ProfileFieldTypeEnum.list:
                        return "List";
                    case ProfileFieldTypeEnum.sentiment:
                        return "Sentiment";
                    case ProfileFieldTypeEnum.subjectivity:
                        // The returned text ends with a space, so code that compares labels by
                        // exact string must include it.
                        return "Subjectivity ";
                    case ProfileFieldTypeEnum.namedentityrecognition:
                        return "Named Entity Recognition";
                    case ProfileFieldTypeEnum.organisationnames:
                        return "Organisation Names (ON)";
                    case ProfileFieldTypeEnum.personnames:
                        return "Person Names (PN)";
                    case ProfileFieldTypeEnum.geopoliticallocations:
                        return "Geopolitical Locations (GL)";
                    case ProfileFieldTypeEnum.geophysicalnames:
                        return "Geophysical Names (GN)";
                    case ProfileFieldTypeEnum.trademarks:
                        return "Trademarks (TM)";
                    case ProfileFieldTypeEnum.lifesciences:
                        return "Life Sciences (LS)";
                    case ProfileFieldTypeEnum.events:
                        return "Events (EV)";
                    case ProfileFieldTypeEnum.currencies:
                        return "Currencies (CU)";
                    case ProfileFieldTypeEnum.url:
                        return "URL";
                    case ProfileFieldTypeEnum.email:
                        return "Email";
                    case ProfileFieldTypeEnum.ipaddress:
                        return "IP Address";
                    case ProfileFieldTypeEnum.twitter:
                        return "Twitter";
                    case ProfileFieldTypeEnum.hashtag:
                        return "Hashtag";
                    case ProfileFieldTypeEnum.filename:
                        return "File Name";
                    case ProfileFieldTypeEnum.pii:
                        return "PII";
                    // The member is spelled contentsummery, while its label reads "Content
                    // Summary".
                    case ProfileFieldTypeEnum.contentsummery:
                        return "Content Summary";
                    case ProfileFieldTypeEnum.internationalpresstelecommunicationscouncil:
                        return "International Press Telecommunications Council";
                    case ProfileFieldTypeEnum.industryclassificationbenchmark:
                        return "Industry Classification Benchmark";
                    case ProfileFieldTypeEnum.libraryofcongressthesaurusforgraphicmaterial:
                        return "Library of Congress Thesaurus for Graphic Materials";
                    case ProfileFieldTypeEnum.energytechnologydataexchangeandinternationalnuclearinformationsystem:
                        return "Energy Technology Data Exchange & International Nuclear Information System";
                    // The member ggapci is shown as "GAAP-CI"; search by label and by member name
                    // therefore give different strings.
                    case ProfileFieldTypeEnum.ggapci:
                        return "GAAP-CI";
                    default:
                        // Thrown without a parameter name or message, so callers only learn that
                        // Type had no label.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// A new 26-element array on each read, so callers may reorder or change it without
        /// affecting later reads. It leaves out the column-only types (itemqualifier, unit,
        /// description), the named-entity and content-summary subtypes, invoice_partners and
        /// unitamount.
        /// </summary>
        public static ProfileFieldType[] FieldTypes
        {
            get
            {
                return new[]
                {
                    new ProfileFieldType(ProfileFieldTypeEnum.@string),
                    new ProfileFieldType(ProfileFieldTypeEnum.amount),
                    new ProfileFieldType(ProfileFieldTypeEnum.barcode),
                    new ProfileFieldType(ProfileFieldTypeEnum.business_entity),
                    new ProfileFieldType(ProfileFieldTypeEnum.@class),
                    new ProfileFieldType(ProfileFieldTypeEnum.currency),
                    new ProfileFieldType(ProfileFieldTypeEnum.date),
                    new ProfileFieldType(ProfileFieldTypeEnum.@decimal),
                    new ProfileFieldType(ProfileFieldTypeEnum.amount_block),
                    new ProfileFieldType(ProfileFieldTypeEnum.string_list),
                    new ProfileFieldType(ProfileFieldTypeEnum.table),
                    new ProfileFieldType(ProfileFieldTypeEnum.swiss_qr_code),
                    new ProfileFieldType(ProfileFieldTypeEnum.india_qr_code),
                    new ProfileFieldType(ProfileFieldTypeEnum.portuguese_qr_code),
                    new ProfileFieldType(ProfileFieldTypeEnum.snapmatch),
                    new ProfileFieldType(ProfileFieldTypeEnum.entityattributes),
                    new ProfileFieldType(ProfileFieldTypeEnum.entityextractor),
                    new ProfileFieldType(ProfileFieldTypeEnum.entitymatcher),
                    new ProfileFieldType(ProfileFieldTypeEnum.strong_indicator_extractor),
                    new ProfileFieldType(ProfileFieldTypeEnum.entity_linker),
                    new ProfileFieldType(ProfileFieldTypeEnum.address),
                    new ProfileFieldType(ProfileFieldTypeEnum.list),
                    new ProfileFieldType(ProfileFieldTypeEnum.sentiment),
                    new ProfileFieldType(ProfileFieldTypeEnum.subjectivity),
                    new ProfileFieldType(ProfileFieldTypeEnum.namedentityrecognition),
                    new ProfileFieldType(ProfileFieldTypeEnum.contentsummery)
                };
            }
        }

        /// <summary>
        /// Seven types for table columns. itemqualifier, unit and description appear here but not
        /// in FieldTypes. unitamount has a label but is in none of the lists in this class.
        /// </summary>
        public static ProfileFieldType[] ColumnTypes
        {
            get
            {
                return new[]
                {
                    new ProfileFieldType(ProfileFieldTypeEnum.@string),
                    new ProfileFieldType(ProfileFieldTypeEnum.amount),
                    new ProfileFieldType(ProfileFieldTypeEnum.date),
                    new ProfileFieldType(ProfileFieldTypeEnum.@decimal),
                    new ProfileFieldType(ProfileFieldTypeEnum.itemqualifier),
                    new ProfileFieldType(ProfileFieldTypeEnum.unit),
                    new ProfileFieldType(ProfileFieldTypeEnum.description)
                };
            }
        }

        /// <summary>
        /// Sixteen subtypes for named entity recognition. date is shared with FieldTypes and
        /// ColumnTypes, and because equality uses Type alone, the date entry here (index 8) equals
        /// the date entry in those arrays.
        /// </summary>
        public static ProfileFieldType[] NamedEntityRecognitionTypes
        {
            get
            {
                return new[]
                {
                    new ProfileFieldType(ProfileFieldTypeEnum.organisationnames),
                    new ProfileFieldType(ProfileFieldTypeEnum.personnames),
                    new ProfileFieldType(ProfileFieldTypeEnum.geopoliticallocations),
                    new ProfileFieldType(ProfileFieldTypeEnum.geophysicalnames),
                    new ProfileFieldType(ProfileFieldTypeEnum.trademarks),
                    new ProfileFieldType(ProfileFieldTypeEnum.lifesciences),
                    new ProfileFieldType(ProfileFieldTypeEnum.events),
                    new ProfileFieldType(ProfileFieldTypeEnum.currencies),
                    new ProfileFieldType(ProfileFieldTypeEnum.date),
                    new ProfileFieldType(ProfileFieldTypeEnum.url),
                    new ProfileFieldType(ProfileFieldTypeEnum.email),
                    new ProfileFieldType(ProfileFieldTypeEnum.ipaddress),
                    new ProfileFieldType(ProfileFieldTypeEnum.twitter),
                    new ProfileFieldType(ProfileFieldTypeEnum.hashtag),
                    new ProfileFieldType(ProfileFieldTypeEnum.filename),
                    new ProfileFieldType(ProfileFieldTypeEnum.pii)
                };
            }
        }

        /// <summary>
        /// Five taxonomy subtypes, the same five that close the list in
        /// GetCustomFieldAndColumnTypes.
        /// </summary>
        public static ProfileFieldType[] ContentSummaryTypes
        {
            get
            {
                return new[]
                {
                    new ProfileFieldType(ProfileFieldTypeEnum.internationalpresstelecommunicationscouncil),
                    new ProfileFieldType(ProfileFieldTypeEnum.industryclassificationbenchmark),
                    new ProfileFieldType(ProfileFieldTypeEnum.libraryofcongressthesaurusforgraphicmaterial),
                    new ProfileFieldType(ProfileFieldTypeEnum.energytechnologydataexchangeandinternationalnuclearinformationsystem),
                    new ProfileFieldType(ProfileFieldTypeEnum.ggapci)
                };
            }
        }

        /// <summary>
        /// A one-element array holding only the string type; it is still rebuilt on every read like
        /// the other catalogs.
        /// </summary>
        public static ProfileFieldType[] AdressBlockTypes
        {
            get
            {
                return new[]
                {
                    new ProfileFieldType(ProfileFieldTypeEnum.@string)
                };
            }
        }

        /// <summary>
        /// Expression-bodied getter, so each read returns a new instance, and changing Type on one
        /// result does not change what later reads return.
        /// </summary>
        public static ProfileFieldType Default => new ProfileFieldType(ProfileFieldTypeEnum.@string);

        /// <summary>
        /// Returns enum values, not wrappers. The 38 entries are exactly the union of
        /// GetCustomFieldTypes (15), ColumnTypes' extras itemqualifier, unit and description (3),
        /// NamedEntityRecognitionTypes minus the repeated date (15), and ContentSummaryTypes (5):
        /// 15 + 3 + 15 + 5 = 38, with each value listed once. FieldTypes-only members such as
        /// amount_block, list, snapmatch and the QR codes are absent, so a membership test against
        /// this list rejects them. A new List is built per call.
        /// </summary>
        public static List<ProfileFieldTypeEnum> GetCustomFieldAndColumnTypes()
        {
            return new List<ProfileFieldTypeEnum>
            {
                ProfileFieldTypeEnum.@string,
                ProfileFieldTypeEnum.amount,
                ProfileFieldTypeEnum.business_entity,
                ProfileFieldTypeEnum.@class,
                ProfileFieldTypeEnum.currency,
                ProfileFieldTypeEnum.date,
                ProfileFieldTypeEnum.@decimal,
                ProfileFieldTypeEnum.string_list,
                ProfileFieldTypeEnum.table,
                ProfileFieldTypeEnum.sentiment,
                ProfileFieldTypeEnum.subjectivity,
                ProfileFieldTypeEnum.itemqualifier,
                ProfileFieldTypeEnum.unit,
                ProfileFieldTypeEnum.description,
                ProfileFieldTypeEnum.address,
                ProfileFieldTypeEnum.barcode,
                ProfileFieldTypeEnum.namedentityrecognition,
                ProfileFieldTypeEnum.organisationnames,
                ProfileFieldTypeEnum.personnames,
                ProfileFieldTypeEnum.geopoliticallocations,
                ProfileFieldTypeEnum.geophysicalnames,
                ProfileFieldTypeEnum.trademarks,
                ProfileFieldTypeEnum.lifesciences,
                ProfileFieldTypeEnum.events,
                ProfileFieldTypeEnum.currencies,
                ProfileFieldTypeEnum.url,
                ProfileFieldTypeEnum.email,
                ProfileFieldTypeEnum.ipaddress,
                ProfileFieldTypeEnum.twitter,
                ProfileFieldTypeEnum.hashtag,
                ProfileFieldTypeEnum.filename,
                ProfileFieldTypeEnum.pii,
                ProfileFieldTypeEnum.contentsummery,
                ProfileFieldTypeEnum.internationalpresstelecommunicationscouncil,
                ProfileFieldTypeEnum.industryclassificationbenchmark,
                ProfileFieldTypeEnum.libraryofcongressthesaurusforgraphicmaterial,
                ProfileFieldTypeEnum.energytechnologydataexchangeandinternationalnuclearinformationsystem,
                ProfileFieldTypeEnum.ggapci
            };
        }

        /// <summary>
        /// Fifteen types, all of which also appear in FieldTypes. The QR codes, amount_block, list,
        /// snapmatch and the entity extractor, matcher and linker types are left out. A new array
        /// is built per call, like the property catalogs.
        /// </summary>
        public static ProfileFieldType[] GetCustomFieldTypes()
        {
            return new[]
           {
                new ProfileFieldType(ProfileFieldTypeEnum.@string),
                new ProfileFieldType(ProfileFieldTypeEnum.amount),
                new ProfileFieldType(ProfileFieldTypeEnum.business_entity),
                new ProfileFieldType(ProfileFieldTypeEnum.@class),
                new ProfileFieldType(ProfileFieldTypeEnum.currency),
                new ProfileFieldType(ProfileFieldTypeEnum.date),
                new ProfileFieldType(ProfileFieldTypeEnum.@decimal),
                new ProfileFieldType(ProfileFieldTypeEnum.string_list),
                new ProfileFieldType(ProfileFieldTypeEnum.table),
                new ProfileFieldType(ProfileFieldTypeEnum.sentiment),
                new ProfileFieldType(ProfileFieldTypeEnum.subjectivity),
                new ProfileFieldType(ProfileFieldTypeEnum.address),
                new ProfileFieldType(ProfileFieldTypeEnum.barcode),
                new ProfileFieldType(ProfileFieldTypeEnum.namedentityrecognition),
                new ProfileFieldType(ProfileFieldTypeEnum.contentsummery)
            };
        }

        /// <summary>
        /// The as-cast yields null for null or for an object of another type, and that case returns
        /// false instead of throwing. For example, new
        /// ProfileFieldType(ProfileFieldTypeEnum.date).Equals(NamedEntityRecognitionTypes[8]) is
        /// true even though the two are separate objects. This is what lets Contains or IndexOf
        /// find a type across the freshly built catalog arrays.
        /// </summary>
        public override bool Equals(object obj)
        {
            var otherObj = obj as ProfileFieldType;
            return otherObj != null && otherObj.Type == Type;
        }

        /// <summary>
        /// Hashes the same single value that Equals compares, so equal instances land in the same
        /// bucket; keeping these two methods in step is required for hashed collections.
        /// </summary>
        public override int GetHashCode()
        {
            return Type.GetHashCode();
        }
    }
}
