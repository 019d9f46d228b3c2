using System;
using Newtonsoft.Json;

namespace VelteNia.BDO.Countries
{
    /// <summary>
    /// Holds the code as a plain string, so it is not tied to the TypeCode enum below.
    /// </summary>
    [JsonObject]
    public class Country
    {
        private int? id;
        public int? Id
        {
            get { return id; }
            set { id = value; }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }


        private string typeCode;
        public string TypeCode
        {
            get { return typeCode; }
            set { typeCode = value; }
        }
    }

    /// <summary>
    /// System.TypeCode has the same name. Inside this namespace the local enum wins, but files that
    /// import both System and VelteNia.BDO.Countries must qualify it. Members have no explicit
    /// values, so each equals its position (AD is 0, AE is 1). Inserting or removing one renumbers
    /// all later members and changes any stored integers.
    /// </summary>
    public enum TypeCode
    { 
        AD, //Andorra
        AE, //United Arab Emirates
        AF, //Afghanistan
        AG, //Antigua and Barbuda
        AL, //Albania
        AM, //Armenia
        AO, //Angola
        AR, //Argentina
        AT, //Austria
        AU, //Australia
        AZ, //Azerbaijan
        BA, //Bosnia and Herzegovina
        BB, //Barbados
        BD, //Bangladesh
        BE, //Belgium
        BF, //Burkina Faso
        BG, //Bulgaria
        BH, //Bahrain
        BI, //Burundi
        BJ, //Benin
        BK, //UNKNOWN - not in ISO list
        BN, //Brunei
        BO, //Bolivia
        BR, //Brazil
        BS, //Bahamas
        BT, //Bhutan
        BW, //Botswana
        BY, //Belarus
        CA, //Canada
        CD, //Congo, Dem Rep
        CF, //Central African Republic
        CG, //Congo
        CH, //Switzerland
        CI, //Côte d’Ivoire (Ivory Coast)
        CJ, //UNKNOWN - not in ISO list
        CL, //Chile
        CM, //Cameroon
        CN, //China
        CO, //Colombia
        CR, //Costa Rica
        CU, //Cuba
        CV, //Cabo Verde (Cape Verde)
        CY, //Cyprus
        CZ, //Czechia (Czech Republic)
        DE, //Germany
        DJ, //Djibouti
        DK, //Denmark
        DM, //Dominica
        DO, //Dominican Republic
        DZ, //Algeria
        EC, //Ecuador
        EE, //Estonia
        EG, //Egypt
        ER, //Eritrea
        ES, //Spain
        ET, //Ethiopia
        FI, //Finland
        FJ, //Fiji
        FM, //Micronesia
        FR, //France
        GA, //Gabon
        GD, //Grenada
        GE, //Georgia
        GH, //Ghana
        GM, //Gambia
        GN, //Guinea
        GQ, //Equatorial Guinea
        GR, //Greece
        GT, //Guatemala
        GW, //Guinea-Bissau
        GY, //Guyana
        HN, //Honduras
        HR, //Croatia
        HT, //Haiti
        HU, //Hungary
        ID, //Indonesia
        IE, //Ireland
        IL, //Israel
        IN, //India
        IQ, //Iraq
        IR, //Iran
        IS, //Iceland
        IT, //Italy
        JM, //Jamaica
        JO, //Jordan
        JP, //Japan
        KE, //Kenya
        KG, //Kyrgyzstan
        KH, //Cambodia
        KI, //Kiribati
        KM, //Comoros
        KN, //Saint Kitts and Nevis
        KP, //North Korea
        KR, //South Korea
        KW, //Kuwait
        KZ, //Kazakhstan
        LA, //Laos
        LB, //Lebanon
        LC, //Saint Lucia
        LI, //Liechtenstein
        LK, //Sri Lanka
        LR, //Liberia
        LS, //Lesotho
        LT, //Lithuania
        LU, //Luxembourg
        LV, //Latvia
        LY, //Libya
        MA, //Morocco
        MC, //Monaco
        MD, //Moldova
        ME, //Montenegro
        MG, //Madagascar
        MH, //Marshall Islands
        MK, //Macedonia
        ML, //Mali
        MM, //Myanmar (formerly Burma)
        MN, //Mongolia
        MR, //Mauritania
        MT, //Malta
        MU, //Mauritius
        MV, //Maldives
        MW, //Malawi
        MX, //Mexico
        MY, //Malaysia
        MZ, //Mozambique
        NA, //Namibia
        NE, //Niger
        NG, //Nigeria
        NI, //Nicaragua
        NL, //Netherlands
        NO, //Norway
        NP, //Nepal
        NR, //Nauru
        NZ, //New Zealand
        OM, //Oman
        PA, //Panama
        PE, //Peru
        PG, //Papua New Guinea
        PH, //Philippines
        PK, //Pakistan
        PL, //Poland
        PT, //Portugal
        PW, //Palau
        PY, //Paraguay
        QA, //Qatar
        RO, //Romania
        RS, //Serbia
        RU, //Russia
        RW, //Rwanda
        SA, //Saudi Arabia
        SB, //Solomon Islands
        SC, //Seychelles
        SD, //Sudan
        SE, //Sweden
        SG, //Singapore
        SI, //Slovenia
        SK, //Slovakia
        SL, //Sierra Leone
        SM, //San Marino
        SN, //Senegal
        SO, //Somalia
        SR, //Suriname
        ST, //São Tomé and Príncipe
        SV, //El Salvador
        SY, //Syria
        SZ, //Eswatini (formerly Swaziland)
        TD, //Chad
        TG, //Togo
        TH, //Thailand
        TJ, //Tajikistan
        TL, //Timor-Leste
        TM, //Turkmenistan
        TN, //Tunisia
        TO, //Tonga
        TR, //Turkey
        TT, //Trinidad and Tobago
        TV, //Tuvalu
        TZ, //Tanzania
        UA, //Ukraine
        UG, //Uganda
        /// <summary>
        /// The United Kingdom is UK here but GB in GoogleTypeCode, so the two code sets do not
        /// match by name for that country.
        /// </summary>
        UK, //United Kingdom
        US, //United States
        UY, //Uruguay
        UZ, //Uzbekistan
        VC, //Saint Vincent and the Grenadines
        VE, //Venezuela
        VN, //Vietnam
        VU, //Vanuatu
        WS, //Samoa
        XK, //Kosovo
        YE, //Yemen
        ZA, //South Africa
        ZM, //Zambia
        ZW  //Zimbabwe
    }
}
