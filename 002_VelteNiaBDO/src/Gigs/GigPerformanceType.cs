/*
 * A plain JSON-mapped performance type holding a number, a name and a code, each a simple get/set
 * over its own field.
 */
using Newtonsoft.Json;

namespace VelteNia.BDO.Gigs
{
    [JsonObject]
    public class GigPerformanceType
    {
        private int _typeNo;
        private string _type;
        private string _typeCode;

        public int TypeNo
        {
            get => _typeNo;
            set => _typeNo = value;
        }

        public string Type
        {
            get => _type;
            set => _type = value;
        }

        public string TypeCode
        {
            get => _typeCode;
            set => _typeCode = value;
        }
    }
}
