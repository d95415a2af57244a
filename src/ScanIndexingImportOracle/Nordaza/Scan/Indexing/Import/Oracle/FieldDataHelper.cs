/*
 * Plain holder for one field's name, type, namespace and flags, with Count starting at 1.
 */
using System;

namespace Nordaza.Scan.Indexing.Import.Oracle
{
    public class FieldDataHelper
    {
        public string FieldName;
        public Type FieldType;
        public int Count = 1;
        public bool CanMultipleTimes;
        public bool IsSimpleType;
        public string NameSpace;
    }
} 
