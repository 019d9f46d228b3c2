/*
 * Member names match these lower-case, underscored forms exactly, so ToString and Enum.Parse use
 * them; values run 0 to 8.
 */
namespace VelteNia.BDO.GoogleAPI
{
    public enum AddressComponentType
    { 
         street_number
        ,route
        ,neighborhood
        ,locality
        ,political
        ,postal_town
        ,administrative_area_level_1
        ,country
        ,postal_code
    }
}
